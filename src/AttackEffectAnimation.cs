using UnityEngine;

public class AttackEffectAnimation : MonoBehaviour {

	private Animator animator;

	void Awake () {
		animator = GetComponent<Animator> ();	
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void AnimaEnd(){
		Destroy (transform.parent.gameObject);
	}

	public void SetAnimatorSpeed(float _speed){
		if(animator == null){
			animator = GetComponent<Animator>();
		}
		animator.speed = _speed;
	}
}
