/*
 * Wraps an effect prefab: CopySet clones a template, activates it and attaches it under a parent
 * at a local position and rotation, while Awake finds the "Effect" child whose
 * AttackEffectAnimation receives speed changes.
 */
using UnityEngine;

public class AttackEffect : MonoBehaviour {

	[SerializeField] private AttackEffectAnimation attackEffectAnimation;

	void Awake () {
		// A child named "Effect" must exist, otherwise the GetComponent call throws.
		Transform effect = transform.Find ("Effect");
		attackEffectAnimation = effect.GetComponent<AttackEffectAnimation> ();
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}

	public void SetActive(bool _flag){
		gameObject.SetActive (_flag);
	}

	public void SetAnimatorSpeed(float _speed){
		attackEffectAnimation.SetAnimatorSpeed (_speed);	
	}

	public static AttackEffect CopySet(GameObject _base, Transform _parent, Vector3 _pos, Quaternion _rot){
		// An inactive template is fine, since activating the copy runs Awake before the reference
		// is needed.
		GameObject aeBase = Instantiate(_base) as GameObject;
		AttackEffect ae = aeBase.GetComponent<AttackEffect>();

		ae.SetActive (true);
		// The parent is set first so that the local position and rotation are relative to _parent.
		ae.transform.parent = _parent;
		ae.transform.localPosition = _pos;
		ae.transform.localRotation = _rot;

		return ae;
	}
}
