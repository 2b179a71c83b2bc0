using UnityEngine;

public class BGObject : MonoBehaviour {
	void Awake () {
		
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public virtual void Init(BGManager _manager, int _spriteIndex, string _animaName){

	}

	public virtual void EndScroll(){

	}
}
