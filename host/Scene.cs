/*
 * Builds in code the object graph that the game's scripts expect from the editor. It first creates
 * the manager and, by reflection, gives each of its public fields of the listed types a new object
 * named after the field. Two name tables then parent and hide some of those objects. Inspector
 * values, list entries, the cat, the breads, the bonus label, the ads and the purchase object come
 * next. Last, every manager's cross-references are linked, so the links are only in place once
 * Build returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene as the Unity editor would hold it: every object and inspector value that the
/// scripts use, wired to each other. The manager's objects are named after its fields.
/// </summary>
public class Scene
{
    /// <summary>
    /// Sizes the accessory list entries, the cat's accessory objects and SaveLoad.acc_opened, so
    /// all three stay the same length.
    /// </summary>
    public const int AccCount = 6; // 악세사리 갯수
    public BakingCatManager gm;
    public SaveLoad saveLoad;
    public CatManager cat;
    public BreadManager breads;
    public BonusScore purrfect;
    public Admob1N1Manager ads;
    public Purchaser iap;

    // 부모: 자식들
    static readonly string[] hierarchy =
    {
        "mainPanel: title_kor title_eng",
        "optionPanel: musicOff musicOn soundOff soundOn adremove adremoved",
        "resultPanel: resultScoreText coinBonusBtn addCoinText",
        "continuePanel2: continue2Btn",
        "selectPanel: catGroup accGroup",
        "catGroup: catContents",
        "accGroup: accContents",
        "purchasePopupPanel: purchasePopupPrice",
        "playConditionPanel: playerMainText playerSubText",
        "achievePanel: playerUnlockImg",
    };
    /// <summary>
    /// Every name here and in hierarchy is looked up in the reflection pass's dictionary, so each
    /// must be a field of BakingCatManager or the lookup throws KeyNotFoundException.
    /// </summary>
    static readonly string[] startHidden = ("playPanel selectPanel optionPanel continuePanel continuePanel2 resultPanel pausePanel " +
        "achievePanel playConditionPanel purchasePopupPanel nomoneyPopupPanel accGroup coinBonusBtn continue2Btn addCoinText").Split(' ');
    /// <summary>
    /// Only fields of these exact types are filled by the reflection pass; arrays and other types
    /// are set by hand below.
    /// </summary>
    static readonly Type[] made = { typeof(GameObject), typeof(Transform), typeof(Text), typeof(Image), typeof(AudioSource), typeof(Camera) };

    public static Scene Build()
    {
        var s = new Scene();
        // EngineLoop.Frame starts behaviours in creation order, so making the manager first puts
        // its Start ahead of every other script's.
        s.gm = new GameObject("BakingCatManager").AddComponent<BakingCatManager>(); // Load 하는 Start 가 먼저
        var named = new Dictionary<string, GameObject>();
        // GetFields() with no flags sees public fields only.
        foreach (var f in typeof(BakingCatManager).GetFields().Where(f => made.Contains(f.FieldType)))
        {
            var o = named[f.Name] = new GameObject(f.Name);
            // A GameObject field gets the object, a Transform field its transform, and any other
            // type a new component on it; purchasePopupPrice, for example, becomes a Text on an
            // object of that name.
            f.SetValue(s.gm, f.FieldType == typeof(GameObject) ? o : f.FieldType == typeof(Transform) ? o.transform : o.AddComponent(f.FieldType));
        }
        foreach (var line in hierarchy)
        {
            // Splitting "selectPanel: catGroup accGroup" on ':' leaves a leading space before the
            // children, which RemoveEmptyEntries drops.
            var parts = line.Split(':');
            foreach (var child in parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries))
                named[child].transform.SetParent(named[parts[0]].transform);
        }
        // Runs after parenting, so hiding selectPanel also hides catGroup and its contents through
        // activeInHierarchy.
        foreach (var name in startHidden) named[name].SetActive(false);

        var cam = s.gm.mainCamObj;
        cam.tag = "MainCamera";
        // The MainCamera tag plus this Camera component is what Camera.main looks for.
        cam.AddComponent<Camera>().orthographicSize = 9.5f;
        cam.transform.position = new Vector3(0, 0, -35);
        s.gm.captureCamera.targetTexture = new RenderTexture(720, 1280, 24);
        s.gm.TopUIs = new[] { Obj("topUI", null, 900).transform };
        s.gm.BotUIs = new[] { Obj("bottomUI", null, -900).transform };
        // Built by hand because the field is an array; one best-score text sits under the main
        // panel and one under the result panel.
        s.gm.topScoreNumText = new[] { Obj("bestMain", named["mainPanel"]).AddComponent<Text>(), Obj("bestResult", named["resultPanel"]).AddComponent<Text>() };
        s.gm.purchasePopupPrice.text = "1000";
        // Twelve labels, one per cat, matching playerAchieveNum index for index; each \\n is two
        // characters, a backslash and an n.
        s.gm.playerMainTextArray = new[] { "The first cat", "Play\\n10 rounds", "Play\\n30 rounds", "Play\\n50 rounds",
            "Come back\\n3 days", "Come back\\n7 days", "Come back\\n15 days", "Revive\\n5 times", "Revive\\n20 times",
            "Best score\\n30", "Best score\\n60", "Best score\\n100" };
        // Index by index: 10 goes with "Play 10 rounds", 3 with "Come back 3 days", and 0 with the
        // first cat.
        s.gm.playerAchieveNum = new float[] { 0, 10, 30, 50, 3, 7, 15, 5, 20, 30, 60, 100 };
        s.gm.achievedList = new List<int>();
        // Cat entries get icon, selected, name and lock children; accessory entries get a buy
        // child in place of name and lock. In both, child 1 is the selected mark.
        for (int i = 0; i < 12; i++) Entry("cat" + i, s.gm.catContents, "icon selected name lock");
        for (int i = 0; i < AccCount; i++) Entry("acc" + i, s.gm.accContents, "icon selected buy");

        s.saveLoad = new GameObject("SaveLoad").AddComponent<SaveLoad>();
        // acc_opened has no initializer in SaveLoad, and Load loops over its Length, so it is
        // sized here before any frame runs.
        s.saveLoad.acc_opened = new bool[AccCount];

        var catObj = Obj("Cat", null, 0, -3);
        s.cat = catObj.AddComponent<CatManager>();
        s.cat.playerRenderer = catObj.AddComponent<SpriteRenderer>();
        // Blank sprites named by index, so the chosen cat can be read off the renderer.
        s.cat.playerIdleSpArray = Enumerable.Range(0, 12).Select(i => new Sprite { name = "cat" + i }).ToArray();
        s.cat.accObjs = Enumerable.Range(0, AccCount).Select(i => Obj("acc" + i, catObj)).ToArray();
        s.cat.scoreText = Obj("scoreText", named["playPanel"]).AddComponent<Text>();

        s.breads = new GameObject("Breads").AddComponent<BreadManager>();
        // Four breads under the Breads object; BreadManager.InitScene spaces them out.
        s.breads.breads = Enumerable.Range(0, 4).Select(i => Obj("bread" + i, s.breads.gameObject).transform).ToArray();
        var label = new GameObject("PurrfectLabel");
        label.AddComponent<Text>();
        label.AddComponent<Outline>();
        s.purrfect = label.AddComponent<BonusScore>();
        // Inactive, the label gets no Start or Update until PassCat shows it on a PURRFECT.
        label.SetActive(false);

        s.ads = new GameObject("Admob1N1Manager").AddComponent<Admob1N1Manager>();
        s.iap = new GameObject("Purchaser").AddComponent<Purchaser>();

        s.gm._cM = s.cat;
        s.gm._bM = s.breads;
        // All three scripts share one SaveLoad instance.
        s.gm.saveLoad = s.cat.saveLoad = s.ads.saveLoad = s.saveLoad;
        s.gm._admobManager = s.ads;
        s.gm._iapM = s.iap;
        s.cat._gM = s.breads._gM = s.ads._gM = s.iap._gM = s.gm;
        s.breads._cM = s.cat;
        s.breads.bonusScore = s.purrfect;
        return s;
    }

    /// <summary>
    /// y comes before x so callers can give just a height; a null parent leaves the object at the
    /// root.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, float y = 0, float x = 0)
    {
        var o = new GameObject(name);
        o.transform.SetParent(parent?.transform);
        o.transform.position = new Vector3(x, y, 0);
        return o;
    }

    /// <summary>A list entry whose children are named in order; child 1, the selected mark, starts hidden.</summary>
    static void Entry(string name, Transform list, string children)
    {
        var entry = Obj(name, list.gameObject);
        foreach (var child in children.Split(' ')) Obj(child, entry);
        // Every caller names at least two children, so index 1 exists.
        entry.transform.GetChild(1).gameObject.SetActive(false);
    }
}
