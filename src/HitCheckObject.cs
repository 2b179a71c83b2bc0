/*
 * Links a 3D or 2D collider to a touch-camera index (-1 until set) and a use flag that starts
 * true.
 */
using UnityEngine;

[System.Serializable]
public class HitCheckObject
{
	  public Collider collider;
	  public Collider2D collider2d;
	  public int cameaIndex = -1;
	  public bool isUse = true;

	  public HitCheckObject(int _index, Collider _collider, Collider2D _collider2d)
	  {
		    cameaIndex = _index;
		    collider = _collider;
		    collider2d = _collider2d;
		isUse = true;
	  }
}
