/*
 * Plain holder pairing a sprite array with a file path, empty by default.
 */
using UnityEngine;

public class IconTextureData {
	public Sprite[] spriteList;
	public string filePath = string.Empty;
}
