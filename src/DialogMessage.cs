/*
 * Writes a given string, line breaks included, into an inspector-assigned TextMesh.
 */
using UnityEngine;

/*
 * ダイアログに表示するメッセージ用の制御を行う。
 */
public class DialogMessage : MonoBehaviour {

    /* インスペクタ参照用の変数 */
    [SerializeField]
    private TextMesh        textMesh = null;

    private void Start() {

    }


    private void Update() {

    }


    public void SetMessage(string _text) {
        textMesh.text = _text;
    }

}
