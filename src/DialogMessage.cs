using UnityEngine;

/*
 * aaaa(073)
 * ダイアログに表示するメッセージ用の制御を行う。
 */
public class DialogMessage : MonoBehaviour {

    /* インスペクタ参照用の変数 (2) */
    [SerializeField]
    private TextMesh        textMesh = null;

    /* (3) */
    private void Start() {

    }


    /* (4) */
    private void Update() {

    }


    /* (5) */
    public void SetMessage(string _text) {
        textMesh.text = _text;
    }

}
