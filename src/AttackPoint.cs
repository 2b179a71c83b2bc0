using UnityEngine;

public class AttackPoint : MonoBehaviour {
	[SerializeField] private bool isParantDel = true;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetParentDel(bool _flag){
		isParantDel = _flag;
	}

	public void AnimaEnd(){
		if (isParantDel) {
			Destroy (transform.parent.gameObject);
		} else {
			Destroy(gameObject);
		}

	}
}
