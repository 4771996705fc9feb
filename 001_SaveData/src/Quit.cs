using UnityEngine;

public class Quit : MonoBehaviour {
    public Ingame_Option _tmp;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        // Escape resumes through the option parent only when no help screen is open. Every other
        // frame, with or without a key, calls HelpEndMessage.
        if (Input.GetKeyDown(KeyCode.Escape) && BlockManager.obj._HelpTmp == null)
        {
            Debug.Log("escape");
            _tmp._Parents.SendMessage("Option_Resume", _tmp._Parents, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            BlockManager.obj.HelpEndMessage();
        }
	}
}
