/*
 * Plain data holder pairing a GameMessageType with a string named exp.
 */
using UnityEngine;

class YesNoWindowElement
{
	public GameMessageType WindowType;
	public string exp;
}
