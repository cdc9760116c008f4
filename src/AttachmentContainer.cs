/*
 * Holds an attachment's name, position and rotation, plus two random integers picked at
 * construction from separate ranges.
 */
using UnityEngine;

public class AttachmentContainer
{
	public int 		m_randID;
	public int		m_randID2;
	public string 	m_name 		= string.Empty;
	public Vector3 	m_rotation 	= Vector3.zero;
	public Vector3 	m_position 	= Vector3.zero;

	public AttachmentContainer()
	{
		m_randID 	= UnityEngine.Random.Range( 999, 99999 );
		m_randID2 	= UnityEngine.Random.Range( 99999, 999999 );
	}
}
