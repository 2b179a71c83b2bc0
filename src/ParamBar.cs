/*
 * Shows now/max as a bar whose scale and marker position follow the ratio. Set redraws only when a
 * value changes.
 */
using UnityEngine;

public class ParamBar : MonoBehaviour {

    GameObject barObject;
    GameObject nowPosObject;


	// Use this for initialization
    void Awake()
    {
        Transform search = transform.Find("Bar");
        barObject = search.gameObject;

        search = transform.Find("nowPos");
        nowPosObject = search.gameObject;
    }
	
	void Start () {
	
	}

    [SerializeField]
    int now = 0;

    [SerializeField]
    int max = 0;

    void Update()
    { 
    }

    public void Set(int _now, int _max)
    {
        if (now == _now && max == _max)
        {
            return;
        }

        this.now = _now;
        this.max = _max;

        SetBar(now, max);
    }

    void SetBar(int _now, int _max)
    {
        // For example, now 3 and max 4 give a ratio of 0.75. The bar's x scale becomes 0.75 and
        // the marker moves to x -0.8 + 1.55 × 0.75 = 0.3625.
        float buff = (float)_now / (float)_max;
        
        barObject.transform.localScale = new Vector3(1f * buff, 1f, 1f);
        nowPosObject.transform.localPosition = new Vector3(-0.8f + 1.55f * buff, 0f, -0.5f);
    }
}
