/*
 * Plain holder of three string fields, each starting out empty.
 */
using UnityEngine;

public class KuidListingObj
{
	public string m_kuid = string.Empty;
	public string m_username = string.Empty;
	public string m_kind = string.Empty;
}
