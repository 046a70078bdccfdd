/*
 * Groups the normal, hit and cry textures so they can be set in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class StatusImage
{
	public Texture2D normal, hit, cry;
}
