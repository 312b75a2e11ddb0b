/*
 * Holds one server entry's id, name, IP and integer state as public fields.
 */
using UnityEngine;
using System.Reflection;

[Obfuscation(Exclude = true)]
public class SvrData{

	public SvrData(){}
	public int sID;
	public string sName;
	public string sIP;
	public int state;
}
