///////////////////
// 向き
///////////////////
public enum POSITION
{
    LEFT,	// 左
    RIGHT,	// 右
}
///////////////////
// カメラの位置
///////////////////
public enum CAMERA_POSITION
{
    TOP,	// 最上部
    CENTER,	// 中央
    BOTTOM,	// 最下部
}
///////////////////
// 広告を表示させる位置
///////////////////
public enum AD_POSITION
{
    SCREEN_UP,		// 最上部
    SCREEN_BOTTOM,	// 下部
    TOP = SCREEN_UP,	// 最上部
}
///////////////////
// 攻撃タイプ
///////////////////
public enum ATTACK_TYPE
{
    NORMAL,	// ノーマル
    SKILL,	// スキル
}
///////////////////
// BGMのフェードの状態
///////////////////
public enum BGM_FADE_STATE
{
    NONE,		// 未処理
    FADE_IN,	// フェードイン
    FADE_OUT,	// フェードアウト
}
///////////////////
// 背景スライド状態
///////////////////
public enum BG_STATE
{
    INIT,
    LOAD_WAIT,  // 次の背景読み込み待ち
    WAIT,       // 待ち状態
    SCROLL_WAIT,// スクロール待ち
    SCROLL,     // スクロール中
}
///////////////////
// ボタンのアクションタイプ
///////////////////
public enum BUTTON_ACTION_TYPE
{
    SPRITE_ANIMA,   // スプライトのアニメーション
    SCALE,          // スケーリング
    NONE,           // なし
    SPRITE = SPRITE_ANIMA,  // スプライトの切り替え
}
///////////////////
// CAMPシーンのフロー
///////////////////
public enum CAMP_STATE
{
    INIT,                       // 初期化
    MAIN,                       // 表示
    STAY,                       // 待機
    ITEM_LIST_IN,               // アイテムリストを表示
    ITEM_LIST,                  // アイテムリスト
    DIALOG_MOVE_POINT_SHOP,     // ポイントショップへ行くかどうか確認
    SCENE_MOVE,                 // シーン移動
    TUTORIAL,                   // チュートリアル

}

///////////////////
// 共通UIの状態
///////////////////
public enum COMMON_UI_STATE
{
    INIT,       // 初期化
    MAIN,       // 通常状態
    OPEN_MENU,  // メニューを開いている
    OPEN_OTHER, // それ以外のウィンドウを開いている
    OPEN_SHOP,  // ショップを開いている
    ANIMA_WAIT, // アニメーション終了待ち
    END,        // 終了
}

///////////////////
// コンバートフロー
///////////////////
public enum COMB_STATE
{
    NONE,   // 未処理
    COMB,   // 実行
    WAIT,   // 終了待ち
}

///////////////////
// データ（キャラクター図鑑）のフロー
///////////////////
public enum DATA_STATE
{
    INIT,       // 未初期化
    SELECT,     // 選択中
    DATA,       // 表示中
    DIALOG_TWITTER,   //  決定用ダイヤログ表示
    DIALOG_LINE,   //  決定用ダイヤログ表示
    IN_ANIMA,   // 登場アニメーション中
    OUT_ANIMA,  // 退場アニメーション中
    SORT,       // 並び替え中
    TUTORIAL,       // チュートリアル
    DIALOG_SEND_TWITTER, // ツイート送信時のダイアログ
    DIALOG_SEND_LINE, // ライン送信時のダイアログ
    DIALOG_SEND_RESULT, // 送信結果ダイアログ
    REVIEW, // レビュー誘導中
    SNS_TUTORIAL, // SNSチュートリアル
}

///////////////////
// ダイアログのフロー
///////////////////
public enum DIALOG_STATE
{
    NONE,       // 未処理
    OPEN_ANIMA, // オープン中
    MAIN,       // 表示中
    RESULT_1,   // 結果：１個目の処理
    RESULT_2,   // 結果：２個目の処理
    RESULT_3,   // 結果：３個目の処理
    CLOSE_WAIT, // 終了待ち
    CLOSE_ANIMA,// 終了中
    END,        // 終了
}
///////////////////
// 敵の状態
///////////////////
public enum ENEMY_STATE
{
    NONE,           // 何もしていない状態
    SHOW_MESSAGE,   // メッセージを読読み上げ中
    POP,            // 出現中
}
///////////////////
// 敵の種類
///////////////////
public enum ENEMY_TYPE
{
    HUMAN,  // 国民
    ENEMY,  // 敵
    KIND_OF_ITEM,       // アイテム
    ENEMY_BAD = HUMAN,  // 攻撃してはいけない相手(国民)
}
///////////////////
// フェードの状態
///////////////////
public enum FADE_STATE
{
    INIT,		// 初期
    NONE,		// 何もしていない状態
    FADE,		// フェードタイトル
    MOVE_SCENE,	// シーン移動中
    REMOVE_FADE,// フェードを削除する
    DELETE_OBJ,	// フェードオブジェクト削除
    END,		// 処理終了
    WAIT,       // 処理待ち
    IDLE,       // フェード機能を使わない
}
///////////////////
// 画像切り替えの種類
///////////////////
public enum IMAGE_TYPE
{
    SCALE,      // 画像の変更
    LOOP,       // 複数の画像をループ
}
///////////////////
// 割り込みの状態
///////////////////
public enum INTERRUPT_STATE
{
    NONE,           // なし
    OPEN,           // 開始
    OPEN_END,       // 窓割れ終了
    TEXT_IN,        // テキストウィンドウ出現
    TEXT_WAIT,      // テキストメッセージ表示待ち
    TEXT_OUT,       // テキストウィンドウ終了
    TEXT_END,       // テキスト終了
    CLOSE,          // 終わり
}
///////////////////
// 入力データ
///////////////////
public struct InputData
{
    public UnityEngine.Vector3 nowPosition;         // 現在の位置
    public UnityEngine.Vector3 prevPosition;        // 前回の位置
    public UnityEngine.TouchPhase phase;            // タッチの状態
    public bool[] isHitEnter;
    public UnityEngine.GameObject[] hit;
    public UnityEngine.GameObject[] push;
    public UnityEngine.GameObject[] tap;
    public UnityEngine.GameObject[] firstPush;
    public UnityEngine.Vector3 beganPos;            // タッチ開始位置
}
///////////////////
// スワイプ＆タップ時のフロー
///////////////////
public enum LIST_DIALOG_STATE
{
    NONE,
    SELECT,             // 選択状態
    DIALOG_USE_ITEM,    // 使用するかどうか
    DIALOG_MOVE_SHOP,   // ポイントショップに行くかどうか
    CLOSE_WAIT,         // 終了待ち
    ANIMA,              // アニメーション中
    ANIMA_END,          // アニメーション終わり(ウィンドウが出ている状態)
    END,                // 終了   
}
public enum LIST_TYPE
{
    BY_TYPE,    // タイプごとのリスト,
    COLLECT,    // コレクション
    POINT = BY_TYPE,    // ポイントと奇想天外のタブ
}
///////////////////
// ロゴのフロー
///////////////////
public enum LOGO_STATE
{
    INIT,		// 初期化
    FADE_IN,	// フェードイン
    WAIT,		// 表示待ち
    FADE_OUT,	// フェードアウト
    END,		// 終了
}
///////////////////
// メモリのフロー
///////////////////
public enum MEMORY_STATE
{
    INIT,               // 初期化
    SELECT,             // 選択中
    ALL_OPEN,           // 全て開いている状態
    ALL_CLOSE,          // 全て閉じている状態
    MEMORY_IN_ANIMA,    // メモリをひも解く前の演出
    MEMORY,             // メモリの解読イベント
    MEMORY_OUT_ANIMA,   // メモリを閉じる前の演出
    TUTORIAL, // チュートリアル
    REVIEW, // レビュー誘導中
}
///////////////////
// メモリの矢印のアニメーション
///////////////////
public enum MEMORY_MOVE_STATE
{
    INIT,               // 初期化
    OPEN,               // 開いている待機状態
    OPEN_ANIMA,         // 開けるアニメーション
    OPEN_ANIMA_END,     // 開けるアニメーション終了
    CLOSE,              // 閉じている待機状態
    CLOSE_ANIMA,        // 閉じるアニメーション
    CLOSE_ANIMA_END,    // 閉じるアニメーション終了
}
///////////////////
// 移動状態
///////////////////
public enum MOVE_STATE
{
    NONE,   // 更新なし
    MOVE,   // 移動
    RETURN, // 戻ってくる
}
///////////////////
// プレイヤーの状態
///////////////////
public enum PLAYER_STATE
{
    INIT,       // 初期化
    NONE,       // 何もしていない状態
    WAIT,       // 戦闘始まる前
    ATTACK,     // 通常攻撃
    SKILL_MOVE,        // スキルを発動したとき（移動中）
    SKILL_MOVE_WAIT,        // スキルを発動したとき（移動待ち）
    SKILL_ATTACK,        // スキルを発動したとき（攻撃）
    SPECAL_ATTACK,     // 必殺技（攻撃)
    RETURN_WAIT,       // もどり終了待ち
    DETH,       // 倒された
    INTERRUPT_WAIT,       // 割り込み用（待ち時間）
}
///////////////////
// ポイントショップのフロー
///////////////////
public enum POINT_SHOP_STATE
{
    INIT,                   // 初期化中
    SELECT,                 // 選択中
    SELECT_POINT,           // pt選択中
    SELECT_STRANG,          // ストラング選択中
    DIALOG_BUY,             // 購入確認
    DIALOG_BUY_POINT,       // 購入確認
    DIALOG_BUY_STRANG,      // 購入確認
    SCENE_MOVE,             // シーン遷移
    CHANGE_POINT,           // ストラングに変更
    CHANGE_STRANG,          // アイテムに変更
    CONNECTING,             // 接続中
    ATTENTION_POP,          // 告知ポップ
    PURCHASE_WAITING,       // 購入中
    PURCHASE_REFLECTING,    // 購入反映中
    RESULT_POINT,           // 結果：ポイント
    RESULT_STRANG,          // 結果：ストラング
    RESULT_RESTROE,         // 結果：リストア
    TUTORIAL,                //チュートリアル  
}
///////////////////
// ポップのフロー
///////////////////
public enum POP_STATE
{
    INIT,       // 初期化中
    TIMER_WAIT, // ポップ待ち状態
    POP,        // 繰り返し中
    WAIT,       // 繰り返し待ち
    STOP,       // 停止中
}
///////////////////
// チートの種類
///////////////////
public enum ENUM_CHEAT
{
    POWERUP = 4,    // 攻撃力2倍
}
///////////////////
// ミッションデータの列
///////////////////
public enum ENUM_MISSION_COLUMN
{
    NEEDKILLCOUNT = ParamConst.MISSION_DATA_PARAM_NUM,  // 必要な討伐数
}
///////////////////
// クエスト報酬の種類
///////////////////
public enum ITEM_CATEGORY
{
    MONEY = SaveParamConst.ITEM_TYPE_NUM,   // お金(それ以外はアイテムのID)
}
///////////////////
// クエストシーンのフロー
///////////////////
public enum QUEST_STATE
{
    INIT,           // 初期化
    SELECT,         // 選択中
    QUEST,          // クエスト詳細表示中
    GET_REWARD,     // 報酬受け取り
    RESULT,         // 結果表示
    TUTORIAL,       // チュートリアル
}
///////////////////
// ショップシーンのフロー
///////////////////
public enum SHOP_STATE
{
    INIT,                   // 初期化
    SELECT,                 // 選択中
    DIALOG_BUY,             // 購入確認
    DIALOG_MOVE_POINT_SHOP, // ポイントショップへ移動確認
    RESULT,                 // 結果
    SCENE_MOVE,             // シーン遷移
    TUTORIAL,               // チュートリアル
}
///////////////////
// SNSの種類
///////////////////
public enum SNS_TYPE
{
    NONE,       // なし
    TWITTER,    // ツイッター
    LINE,       // ライン
}
///////////////////
// タイトルシーンのフロー
///////////////////
public enum TITLE_STATE
{
    INIT,               // 初期化
    WAIT,               // 待ち
    MAIN,               // メイン
    REVIEW,             // レビュー誘導中
    DIALOG_NEXT_STORY,  // 続きのストーリー確認
    END,                // 終了
}
///////////////////
// チュートリアルの種類(保存フラグの番号)
///////////////////
public enum TutorialType
{
    MAIN_BATTLE = SaveParamConst.TUTORIAL_ADVENTURE,    // バトル
    INTERRUPT = SaveParamConst.TUTORIAL_ATTACK,         // 割り込み
    STAY = SaveParamConst.TUTORIAL_HP_0,                // 宿泊
    ITEM_LIST = SaveParamConst.TUTORIAL_ITEM,           // アイテムリスト
}
///////////////////
// ポップウィンドウの種類
///////////////////
public enum WINDOW_TYPE
{
    CLOSE,      // 閉じている
    MESSAGE,    // メッセージ
    STATUS,     // ステータス
    VS,         // 対戦
}
///////////////////
// ワールドマップの状態
///////////////////
public enum WORLD_STATE
{
    ALL,        // 全体
}
///////////////////
// ワールドマップ画面の状態
///////////////////
public enum WORLD_MAP_STATE
{
    INIT,       // 初期化
    MAIN,       // 移動先選択
    SCENE_MOVE, // シーン移動
}
