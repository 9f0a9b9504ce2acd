/*
 * Serializable record of one placed object's name, grid position, metadata and rotation.
 */
using UnityEngine;
using System;

[Serializable]
public class GridObjectSaveData
{
	public string ObjectName = String.Empty;
	public int Row;
	public int Col;
	public string MetaData;
	public float Rotation;
	
	public GridObjectSaveData()
	{
	}
}
