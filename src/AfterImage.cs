/*
 * Spawns a sprite copy from a Resources prefab at a given position and rotation, and destroys it
 * when EndAnimation is called.
 */
using UnityEngine;

public class AfterImage : MonoBehaviour {
	public static string AFTER_IMAGE_FILE_PATH = "Prefabs/AfterImage";

	private SpriteRenderer spriteRenderer;

	void Awake () {
		spriteRenderer = GetComponent<SpriteRenderer> ();	
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetSprite(Sprite _sprite){
		spriteRenderer.sprite = _sprite;
	}

	public void EndAnimation(){
		Destroy (gameObject);	
	}

	public static AfterImage Create(Vector3 _pos, Quaternion _rot, Sprite _sprite){
		// The prefab must exist at this Resources path and carry an AfterImage component.
		GameObject afterImageBase = Instantiate(Resources.Load(AFTER_IMAGE_FILE_PATH)) as GameObject;
		AfterImage afterImage = afterImageBase.GetComponent<AfterImage>();
		
		afterImage.transform.position = _pos;
		afterImage.transform.rotation = _rot;

		// This relies on Awake having cached the renderer, which happens during Instantiate when
		// the prefab is active.
		afterImage.SetSprite (_sprite);
		return afterImage;
	}
}
