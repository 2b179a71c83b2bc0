/*
 * Scrolls a three-layer field background whose sky and horizon pairs step left at different rates
 * per scroll. Init caches the six renderers, loads the current mission's sprite sheet and hides
 * the second ground tile. EndScroll rewinds the scroll clip and moves the sky on a five-call cycle
 * and the horizon on a ten-call cycle, both from one counter. It then resets all three layer
 * parents and returns control to the manager.
 */
using UnityEngine;

public class BGObject10 : BGObject
{
    [SerializeField]
    private int bgSpriteIndex;

    private string scrollAnimaName = string.Empty;

    /// <summary>
    /// Shared by both cycles; it rises by one per EndScroll and drops back to 0 on the tenth call.
    /// </summary>
    private int animaCount;

    private SpriteRenderer bgGround00;
    private SpriteRenderer bgGround01;

    private SpriteRenderer bgSky00;
    private SpriteRenderer bgSky01;

    private SpriteRenderer bgHorizon00;
    private SpriteRenderer bgHorizon01;

    private BGManager bgManager;

    public override void Init(BGManager _manager, int _spriteIndex, string _animaName)
    {
        bgManager = _manager;
        bgSpriteIndex = _spriteIndex;
        scrollAnimaName = _animaName;

        GetChild();
        SetSprite();
        bgGround01.gameObject.SetActive(false);
    }

    void GetChild()
    {
        Transform getObj;
        Transform parentObj;

        parentObj = transform.Find("BG_Ground");
        getObj = parentObj.Find("bg_00");
        bgGround00 = getObj.GetComponent<SpriteRenderer>();
        getObj = parentObj.Find("bg_01");
        bgGround01 = getObj.GetComponent<SpriteRenderer>();

        parentObj = transform.Find("BG_Horizon");
        getObj = parentObj.Find("horizon_00");
        bgHorizon00 = getObj.GetComponent<SpriteRenderer>();
        getObj = parentObj.Find("horizon_01");
        bgHorizon01 = getObj.GetComponent<SpriteRenderer>();

        parentObj = transform.Find("BG_Sky");
        getObj = parentObj.Find("sky_00");
        bgSky00 = getObj.GetComponent<SpriteRenderer>();
        getObj = parentObj.Find("sky_01");
        bgSky01 = getObj.GetComponent<SpriteRenderer>();
    }

    void SetSprite()
    {
        // This mission-derived index replaces the one passed to Init.
        bgSpriteIndex = CommonProcess.GetBGSpriteIndex(UserDataManager.GetCurrentMissionID());

        string fileName = "field_bg" + bgSpriteIndex.ToString();

        if(bgSpriteIndex < 10)
        {
            fileName = "field_bg0" + bgSpriteIndex.ToString();
        }

        Sprite[] sprites = Resources.LoadAll<Sprite>("Textures/FieldBG/" + fileName);

        // An empty load logs an error and skips all sprite assignments.
        if (sprites == null || sprites.Length <= 0)
        {
            Debug.LogError("SetSprite() Error");
            return;
        }

        Sprite BG1Horizon = System.Array.Find(sprites, (Sprite sprite) => sprite.name.Equals(fileName + "_0"));
        Sprite BG1Sky = System.Array.Find(sprites, (Sprite sprite) => sprite.name.Equals(fileName + "_1"));
        Sprite BG1Ground = System.Array.Find(sprites, (Sprite sprite) => sprite.name.Equals(fileName + "_2"));

        bgHorizon00.sprite = BG1Horizon;
        bgHorizon01.sprite = BG1Horizon;
        bgSky00.sprite = BG1Sky;
        bgSky01.sprite = BG1Sky;
        bgGround00.sprite = BG1Ground;
        bgGround01.sprite = BG1Ground;
    }

    public override void EndScroll()
    {
        animation[scrollAnimaName].time = 0f;
        animation.Stop(scrollAnimaName);

        bgGround00.sprite = bgGround01.sprite;

        animaCount++;

        // The sky moves 1.574 per call, twice the horizon step. Calls 1 to 4 reach -6.296, and
        // call 5 would reach -7.87, the tile spacing, so it resets to 0 and 7.87 instead.
        if (animaCount % 5 == 0)
        {
            bgSky00.transform.localPosition = new Vector3(0f, 0f, 0f);
            bgSky01.transform.localPosition = new Vector3(7.87f, 0f, 0f);
        }
        else
        {
            bgSky00.transform.localPosition -= new Vector3(1.574f, 0f, 0f);
            bgSky01.transform.localPosition -= new Vector3(1.574f, 0f, 0f);
        }
        
        // The tenth call also satisfies the five-call check above, because that check runs before
        // the counter is zeroed here, so both layers reset together.
        if (animaCount >= 10)
        {
            bgHorizon00.transform.localPosition = new Vector3(0f, 0.5f, 0f);
            bgHorizon01.transform.localPosition = new Vector3(7.87f, 0.5f, 0f);

            animaCount = 0;
        }
        else
        {
            bgHorizon00.transform.localPosition -= new Vector3(0.787f, 0f, 0f);
            bgHorizon01.transform.localPosition -= new Vector3(0.787f, 0f, 0f);
        }        

        bgManager.RestartCombo();

        // Sets all three parents back to fixed offsets, with the horizon at height 1.4, after
        // every scroll.
        bgGround00.transform.parent.localPosition = Vector3.zero;
        bgHorizon00.transform.parent.localPosition = new Vector3(0f, 1.4f, 2f);
        bgSky00.transform.parent.localPosition = new Vector3(0f, 1.7f, 1f);

        bgGround01.gameObject.SetActive(false);

        bgManager.SetWait();
    }
}
