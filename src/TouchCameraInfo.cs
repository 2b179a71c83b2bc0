/*
 * Pairs a camera with a flag that says whether it is used for touch checks; it is used by default.
 */
using UnityEngine;

[System.Serializable]
public class TouchCameraInfo
{
  public Camera camera;
  [SerializeField]
  private bool isUse;

  public TouchCameraInfo(Camera _camera)
  {
    camera = _camera;
    isUse = true;
  }
  public TouchCameraInfo(Camera _camera, bool _isUse)
  {
    camera = _camera;
    isUse = _isUse;
  }

  public bool IsUse()
  {
    return isUse;
  }
  public void SetUse(bool _flag)
  {
    isUse = _flag;
  }
}
