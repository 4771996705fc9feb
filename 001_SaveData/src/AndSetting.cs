/*
 * Keeps a manual-download flag and a public key as two lines in a text file under the resources
 * folder, and Load reads them back in the order Save writes them.
 */
using UnityEngine;
using System.IO;

public class AndSetting {
	const string path = "Assets/Resources/AndSetting";
	public bool manualDownload;
	public string publicKey;
	public void Load(){
		if(File.Exists(path)){
			using(TextReader tr = File.OpenText(path)){
				string line = tr.ReadLine ();
				// If the first line is not a boolean, TryParse leaves the flag false.
				bool.TryParse(line, out manualDownload);
				publicKey = tr.ReadLine ();
			}
		}
	}
		
	public void Save(){
		using(TextWriter tw = File.CreateText(path)){
			tw.WriteLine(manualDownload);
			tw.WriteLine(publicKey);
		}
	}
}
