/*
 * Singleton that holds localized strings keyed by ID, read from one tab-separated resource. Start
 * rebuilds the dictionary and calls Refresh. Refresh picks a column from MySystemInfo's language
 * type and maps each row's first column to the text in that column. Get returns the stored text,
 * or a placeholder with a warning.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class StringTable : MonoSingleton<StringTable>
{
	private const string tableFile = "CSV/language";
  
	public Dictionary< string, string > strings = new Dictionary< string, string >();
    
    protected override void OnSingletoneCreated()
    {
    }

    protected override void OnSingletoneWillDelete()
    {
    }
    
    void Start()
    {
        this.strings = new Dictionary< string, string >();
        this.Refresh();
    }

    // methods
    public string Get( string ID )
    {
        if( this.strings.ContainsKey( ID ) )
        	return this.strings[ ID ];

		Debug.LogWarning ( string.Format ( "fail to find string: {0}", ID ) );

        return "?????????";
    }
    public void Refresh()
    {
    	// Clearing first means a failed load leaves the table empty, and every Get then returns
    	// the placeholder.
    	this.strings.Clear();

		TextAsset tableAsset = Resources.Load(tableFile) as TextAsset;
		if( tableAsset == null )
		{
			Debug.LogWarning( "fail to load language file" );
			return;
		}

        // Column 0 is the key; e.g. Japan selects column 3, so a row needs at least four
        // tab-separated fields to be stored.
        int languageColumn = 0;
        switch (MonoSingleton<MySystemInfo>.Instance.languageType)
        {
        case MySystemInfo.LanguageType.korean:
            languageColumn = 2;
            break;
        case MySystemInfo.LanguageType.Japan:
			languageColumn = 3;
            break;
        case MySystemInfo.LanguageType.China:
            languageColumn = 4;
            break;
        default:
            languageColumn = 1;
            break;
        }

        // RemoveEmptyEntries drops the empty entries that a CRLF pair leaves between CR and LF.
        string[] tokens = tableAsset.ToString().Split(new char[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
        foreach( string token in tokens )
		{
            if (token.Length == 0 || token[0] == '#')
                continue;

            string[] stuffs = token.Split('\t');
            if (stuffs.Length <= languageColumn) continue;
            // When keys repeat, the first row wins and later ones only log a warning.
            if( this.strings.ContainsKey( stuffs[ 0 ] ) )
            {
                Debug.LogWarning( string.Format( "StringTable> same key: {0}", stuffs[ 0 ] ) );
                continue;
            }
            // A row with fewer columns than languageColumn was skipped above, so its key shows the
            // placeholder.
            this.strings.Add( stuffs[ 0 ], UtilFunctions.ParseNewLineCharacter( stuffs[ languageColumn ] ) );
		}

        Debug.Log(string.Format("StringTable count: {0}", this.strings.Count));
	}
}
