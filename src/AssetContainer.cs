using UnityEngine;

/// <summary>
/// Holds one asset's KUID, name, author, author e-mail and licence as strings.
/// </summary>
public class AssetContainer
{
	public string m_assetKuid = string.Empty;
	public string m_assetName = string.Empty;
	public string m_authorName = string.Empty;
	public string m_authorEmail = string.Empty;
	public string m_license = string.Empty;
}
