/*
 * On start, writes the tag, type and cnt fields of _test into the label, separated by colons.
 */
using UnityEngine;

public class WP8Test : MonoBehaviour {

	public UILabel			_text;

	MatchRule.Match.sBlockMatch2	_test;

	// Use this for initialization
	void Start () {

		_text.text = _test.tag + " : " + _test.type + " : " + _test.cnt + " , ";
	}
}
