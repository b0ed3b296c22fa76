/*
 * Runs the end-of-boss-battle results panel as a chain of timed steps, and then starts the next
 * story. Show records the finish time, the license and the number of magic cores held, then hides
 * everything and calls Open two seconds later. Open pauses the game, fills in the texts and scales
 * the box in. OnWindowOpened sets each medal to pass or fail and pops them in one by one, and
 * OnPlayGetCup then drops in the cup. A key press then leads to OnPlayedLicense, which shows a 3D
 * license card, and 1.5 seconds later OnBeginStory resumes the game and starts the story.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Control_BossBattleEnd : ObjectBase
{
	public Animator CupObj;
	public Text TimeInfo;
	public Text MagicInfo;
	public Image CopperInfo;
	public Image SilverInfo;
	public Image GoldInfo;
	public Image MagicCoreInfo;
	public Sprite TrueSprite;
	public Sprite FalseSprite;
	public Text AnyKey;

	/// <summary>
	/// Story to start once the panel finishes, set by Show and read only by OnBeginStory.
	/// </summary>
	private int StoryID;
	private IMRoleLicense RoleLicense;
	private ELicense RoleLicenseData;
	/// <summary>
	/// Elapsed minutes and seconds from Show, shown as "M:S" and combined into a seconds total for
	/// the medal thresholds.
	/// </summary>
	private int M;
	private int S;

	private RectTransform BoxRectTransform;
	/// <summary>
	/// Total count of MagicCore props whose GateID matches the current gate, captured once in Show.
	/// </summary>
	private int myMagicCoreNum;

	private void Start()
	{
		BoxRectTransform = GetComponent<RectTransform>();
	}

	/// <summary>
	/// Everything is hidden here and the medals are shrunk to zero scale so that the later tweens
	/// can grow them from nothing; the panel only appears through the delayed Open.
	/// </summary>
	public void Show(IMRoleLicense roleLicense, int m, int s, int storyid)
	{
		this.StoryID = storyid;
		M = m;
        S = s;
        RoleLicense = roleLicense;
        RoleLicenseData = roleLicense.Entity();
        IMRole currentPlayerStatus = LPlayerStatus.GetCurrentPlayerStatus();
        myMagicCoreNum = currentPlayerStatus.PropsList.Where(c => c.Type == PropsType.MagicCore && c.GateID == LMapStatus.GetCurrentGate().ID).Sum(c => c.Num);
		gameObject.SetActive(false);
		CupObj.gameObject.SetActive(false);
		AnyKey.gameObject.SetActive(false);
		CopperInfo.transform.localScale = new Vector3(0, 0, 1);
		SilverInfo.transform.localScale = new Vector3(0, 0, 1);
		GoldInfo.transform.localScale = new Vector3(0, 0, 1);
		MagicCoreInfo.transform.localScale = new Vector3(0, 0, 1);
        AppUI.GetPage<Page_BattleUI>().BossBattleBegin.Close();
		Invoke("Open", 2);
	}

	private void Open()
	{
        Sound.PlayUISoundClip("UI_BossEnd_open");
		// Open can run before Start has cached the RectTransform, so the lookup is repeated here.
		if (!BoxRectTransform)
		{
			BoxRectTransform = GetComponent<RectTransform>();
		}
		gameObject.SetActive(true);
        LGame.Pause(gameObject, true);
		// Shown as held/needed, for example "2/3" when two cores are held and the gate needs
		// three.
		var needCore = myMagicCoreNum + "/"+LMapStatus.GetCurrentGate().NeedMagicCore;
		TimeInfo.text = LLanguageInfo.GetValue("ui_1591") + M + ":" + S;
		MagicInfo.text = LLanguageInfo.GetValue("ui_1592") + needCore;
		var sequence = DOTween.Sequence();
		// Box starts at 30% size and grows to full size over 0.3 s before the medals begin.
		BoxRectTransform.localScale = new Vector3(0.3f, 0.3f, 1);
		sequence.Append(BoxRectTransform.DOScale(1, 0.3f));
		sequence.AppendCallback(OnWindowOpened);
	}

	private void OnWindowOpened()
	{
		// Medal rule by total seconds: at most 60 passes all three, at most 120 passes copper and
		// silver, and copper always passes. For example, 1:30 gives 90, so copper and silver pass
		// and gold fails.
		var allNum = M * 60 + S;
		if (allNum <= 60)
		{
			CopperInfo.sprite = TrueSprite;
			SilverInfo.sprite = TrueSprite;
			GoldInfo.sprite = TrueSprite;
		}
		else if (allNum <= 120)
		{
			CopperInfo.sprite = TrueSprite;
			SilverInfo.sprite = TrueSprite;
			GoldInfo.sprite = FalseSprite;
		}
		else 
		{
			CopperInfo.sprite = TrueSprite;
			SilverInfo.sprite = FalseSprite;
			GoldInfo.sprite = FalseSprite;
		}
		if (myMagicCoreNum >= LMapStatus.GetCurrentGate().NeedMagicCore)
		{
			MagicCoreInfo.sprite = TrueSprite;
        }
        else 
        {
            MagicCoreInfo.sprite = FalseSprite;
        }
		// Each medal is preceded by a right or wrong sound that repeats its own threshold, and the
		// medal tweens use SetUpdate(true) so they run on unscaled time whatever Time.timeScale
		// is.
		var sequence = DOTween.Sequence ();
		sequence.AppendCallback (() => { Sound.PlayUISoundClip ("UI_right"); });
		sequence.Append (CopperInfo.transform.DOScale (new Vector3 (1, 1, 1), 0.35f).SetUpdate (true));
		sequence.AppendCallback (() => {
			if (allNum <= 120) Sound.PlayUISoundClip ("UI_right");
			else Sound.PlayUISoundClip ("UI_wrong");
		});
		sequence.Append (SilverInfo.transform.DOScale (new Vector3 (1, 1, 1), 0.35f).SetUpdate (true));
		sequence.AppendCallback (() => {
			if (allNum <= 60) Sound.PlayUISoundClip ("UI_right");
			else Sound.PlayUISoundClip ("UI_wrong");
		});
		sequence.Append(GoldInfo.transform.DOScale(new Vector3(1, 1, 1), 0.35f).SetUpdate(true));
		sequence.AppendCallback(() => {
			if (myMagicCoreNum >= LMapStatus.GetCurrentGate().NeedMagicCore)
				Sound.PlayUISoundClip("UI_right");
			else
				Sound.PlayUISoundClip("UI_wrong");
		});
		sequence.Append(MagicCoreInfo.transform.DOScale(new Vector3(1, 1, 1), 0.35f).SetUpdate(true));
		sequence.AppendCallback(OnPlayGetCup);
	}

	/// <summary>
	/// The cup animation comes from the license's CupType and not from the time medals; a cup type
	/// other than these three plays no clip.
	/// </summary>
	private void OnPlayGetCup()
	{
        CupObj.gameObject.SetActive(true);
        if(RoleLicense.CupType == LicenseCupType.Copper)
        {
            CupObj.Play("EFF_jiangbei1");
        }
        else if (RoleLicense.CupType == LicenseCupType.Silver)
        {
            CupObj.Play("EFF_jiangbei2");
        }
        else if (RoleLicense.CupType == LicenseCupType.Gold)
        {
            CupObj.Play("EFF_jiangbei3");
        }
		// The cup is placed at a fixed height and then slides to a fixed local Y, after which the
		// any-key prompt appears.
		CupObj.transform.position = new Vector3 (CupObj.transform.position.x, 888f, CupObj.transform.position.z);
		Sound.PlayUISoundClip("UI_Cup");
		var sequence = DOTween.Sequence();
		sequence.Append (CupObj.transform.DOLocalMoveY (-308f, 0.3f, false).SetUpdate(true));
		sequence.AppendCallback(ShowAnyKey);
	}

	private void ShowAnyKey()
	{
		AnyKey.gameObject.SetActive(true);
	}

	void Update () 
	{
		// The prompt is hidden before continuing, so one key press triggers OnPlayedLicense only
		// once.
		if (Input.anyKey && AnyKey.gameObject.activeInHierarchy)
		{
			AnyKey.gameObject.SetActive(false);
			OnPlayedLicense();
		}
	}

	/// <summary>
	/// The panel is hidden and the license card effect is attached to the gate camera, so it stays
	/// in view.
	/// </summary>
	private void OnPlayedLicense()
	{
		gameObject.SetActive(false);
		var licesneEffect = Effect.PlayEffectByViewPos("license_get", new Vector3(0.5f, 0.5f, -1.3f));
		licesneEffect.transform.SetParent(LWeather.GetGateCamera().transform);
		var roleLicenseData = RoleLicense.Entity();
		var licenseMesh = licesneEffect.transform.Find("ls_lv1").GetComponent<MeshRenderer>();
		if (licenseMesh)
		{
			// Texture path comes from the license Face, and the material keeps its current texture
			// if no resource is found.
			var newTex = Resources.Load<Texture>("License/ls_" + roleLicenseData.Face);
			if (newTex)
			{
				licenseMesh.materials[0].SetTexture("_MainTex", newTex);
			}
		}
		// Sprite path uses the CupType name, for example "License/GoldCup" for Gold.
		licesneEffect.transform.Find("ls_lv1/New Sprite").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("License/" + RoleLicense.CupType + "Cup");
		licesneEffect.transform.Find("ls_lv1/New Text (1)").GetComponent<TextMesh>().text = LLanguageInfo.GetValue(roleLicenseData.Name);
		licesneEffect.transform.Find("ls_lv1/New Text (2)").GetComponent<TextMesh>().text = LLanguageInfo.GetValue(roleLicenseData.Introduction);
		licesneEffect.transform.Find("ls_lv1/New Text").GetComponent<TextMesh>().text = "Hunter License";
		licesneEffect.transform.Find("ls_lv1/New Text (3)").GetComponent<TextMesh>().text = "Hunter License";

		Invoke("OnBeginStory", 1.5f);
	}

	/// <summary>
	/// The game is resumed before the story starts, which undoes the pause set in Open.
	/// </summary>
	private void OnBeginStory()
	{
        LGame.Resume(gameObject, true, false);
		SharedBattleCtr.GetSharedBattleCtr().BeginStoryID = StoryID;
		SharedBattleCtr.GetSharedBattleCtr().BeginStory();
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
