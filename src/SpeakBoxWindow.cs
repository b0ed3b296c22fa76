/*
 * Runs a speech-bubble dialogue for drama entries: Show pauses the game, stores the entry and
 * fills the box, then Update moves the box to follow the speaker and handles input. Confirm either
 * finishes the typewriter, gives the highlighted item, or fires the entry's events and then moves
 * to NextID or hides. Up and Down move the highlight among item choices. Dialogue state is the
 * current entry and the speaker object, both replaced in UpdateByData. That is why Show and each
 * move to the next entry call UpdateByData before UpdatePosition and PlayOpen.
 */
using System;
using System.Linq;
using DG.Tweening;

using Assets.Scripts;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;

using UnityEngine;
using UnityEngine.UI;

public class SpeakBoxWindow : WindowBase
{
	public Image ImageSpeakerFace;
	public Text TextSpeakName;
	public Text TextSpeakContent;
	public Image ImageBtnNext;
	public Transform Arrow;
	public VerticalLayoutGroup SelectItems;
	public Transform BoxObj;

	/// <summary>
	/// Current drama entry; while null, Update does nothing.
	/// </summary>
	private EDrama dramaData;
	/// <summary>
	/// Scene object found by the entry's TalkName, which the box and arrow follow.
	/// </summary>
	private GameObject targetObj;
	private Typewriter typeWriter;

	void Update ()
	{
		if (dramaData == null) { return; }

		UpdatePosition ();

		// && binds tighter than ||, so this is true when there is no typewriter or when it has
		// finished.
		bool isWriteFinished = typeWriter != null && typeWriter.GetIsFinished () || typeWriter == null;
		if (InputManager.HaveInput (InputCode.UIEnter, KeyPressType.Down, isWriteFinished)) {
			if (isWriteFinished) {

				// The visible item list means a gift choice is open, so confirm gives the
				// highlighted item instead of going to the next line.
				if (SelectItems.gameObject.activeInHierarchy) {
					//正在选择物品赠送
					var selectedItem = FindSelectedItem ();
					if (selectedItem != null) {
						Hide ();
						//赠送物品
						var dramaItem = LBase.Get<EDramaItem> (selectedItem.name.ToInt ());
						if (dramaItem != null) {
							EventManager.ExcuteAllEvent (LObjectIndex.ListGateGameEventByTypeAndOwnerID (GateModelType.DramaItem, dramaItem.ID),
								gameObject);
						}
					}
				} else {
					EventManager.ExcuteAllEvent (LObjectIndex.ListGateGameEventByTypeAndOwnerID (GateModelType.Drama, dramaData.ID),
						gameObject);

					// ImageBtnNext is hidden while text is typing and when items are shown, so the
					// dialogue only moves on once it is visible and NextID is set; otherwise the
					// box closes.
					if (ImageBtnNext.gameObject.activeSelf && dramaData.NextID != 0) {
						dramaData = LBase.Get<EDrama> (dramaData.NextID);
						UpdateByData ();
						UpdatePosition ();
						PlayOpen ();
					}
					else {
						Hide ();
					}
				}
			}
			else if (typeWriter != null && !typeWriter.GetIsFinished ()) {
				typeWriter.SetFinished ();	
			}
		}

		if(InputManager.HaveInput(InputCode.Up, KeyPressType.Down, true))
		{
			int index = FindSelectedItemIndex();
			// No highlight gives -1, and SetSelectedItemIndex clamps -2 back up to 0.
			SetSelectedItemIndex(index - 1);
		}
		if(InputManager.HaveInput(InputCode.Down, KeyPressType.Down, true))
		{
			int index = FindSelectedItemIndex();
			SetSelectedItemIndex(index + 1);
		}
		//按钮旋转
		Vector3 local = ImageBtnNext.transform.localEulerAngles;
		// Turns the next button 360 degrees per second of unscaled time, so it keeps spinning
		// while the game is paused.
		ImageBtnNext.transform.localEulerAngles = new Vector3(local.x, local.y, local.z - Time.unscaledDeltaTime * 360);

		// Pauses again on any frame where no story is playing and the box is still open.
		if (!LGame.InStory && gameObject.activeInHierarchy)
			LGame.Pause(gameObject, true, true, null);
	}

	public void Show(EDrama drama)
	{
		LGame.Pause(gameObject, true, true, null);
		LGame.SetDrama(true);
		dramaData = drama;
		gameObject.SetActive(true);
		UpdateByData ();
		UpdatePosition ();
		PlayOpen ();
	}

	public void UpdateByData()
	{
		if (string.IsNullOrEmpty (dramaData.TalkMan)) {
			ImageSpeakerFace.gameObject.SetActive (false);
		} else {
			Sprite sprite = Resources.Load<Sprite> ("CharFace/" + dramaData.TalkMan);
			if (sprite == null) {
				ImageSpeakerFace.gameObject.SetActive (false);
			} else {
				ImageSpeakerFace.gameObject.SetActive (true);
				ImageSpeakerFace.sprite = sprite;
			}
		}
		TextSpeakName.text = LLanguageInfo.GetValue ("say_" + dramaData.TalkNickName);
		if (dramaData.NextID == 0) {
			ImageBtnNext.gameObject.SetActive (false);
		}
		else {
			ImageBtnNext.gameObject.SetActive (true);
		}

		//剧情内容
		if (string.IsNullOrEmpty (dramaData.Content)) {
			TextSpeakContent.gameObject.SetActive (false);
		} else {
			TextSpeakContent.gameObject.SetActive (true);
			TextSpeakContent.text = LLanguageInfo.GetValue (dramaData.Content);
			// The Typewriter is added once per text object and restarted after that. Its
			// OnFinished callback shows the next button only once typing has finished.
			if (!TextSpeakContent.gameObject.GetComponent<Typewriter> ()) {
				typeWriter = TextSpeakContent.gameObject.AddComponent<Typewriter> ();
			}
			else {
				typeWriter.ReStart ();
			}
			ImageBtnNext.gameObject.SetActive (false);
			typeWriter.OnFinished = () => {
				ImageBtnNext.gameObject.SetActive (true);
			};
		}

		//是否需要选择	
		if (dramaData.DramaItems.Count == 0) {
			SelectItems.gameObject.SetActive (false);
		} else {
			ImageBtnNext.gameObject.SetActive (false);
			SelectItems.gameObject.SetActive (true);
			// Child slots beyond the number of items are hidden. Each used slot is named with its
			// item's ID, and only the first slot gets the active "Bg" highlight.
			for (int i = 0; i < SelectItems.transform.childCount; i++) {
				if (i >= dramaData.DramaItems.Count) {
					SelectItems.transform.GetChild (i).gameObject.SetActive (false);
					continue;
				}
				var itemobject = SelectItems.transform.GetChild (i);
				itemobject.gameObject.SetActive (true);
				var dramaitem = dramaData.DramaItems [i];
				//更新名称
				itemobject.gameObject.name = dramaitem.ID.ToString ();
				//更新焦点框
				if (i == 0) {
					itemobject.Find ("Bg").gameObject.SetActive (true);
				} else {
					itemobject.Find ("Bg").gameObject.SetActive (false);
				}
				//更新文本，图标
				var textNode = itemobject.Find ("Text");
				var iconNode = itemobject.Find ("Image");
				textNode.GetComponent<Text> ().text = dramaitem.Content;
				if (string.IsNullOrEmpty (dramaitem.Icon)) {
					iconNode.gameObject.SetActive (false);
				} else {
					iconNode.gameObject.SetActive (true);
					var sprite = Resources.Load<Sprite> ("PropsIcon/" + dramaitem.Icon);
					iconNode.GetComponent<Image> ().sprite = sprite;
				}
			}
		}

		targetObj = GameObject.Find(dramaData.TalkName);
	}
	
	/// <summary>
	/// Both tweens scale from zero to 1 over 0.2s on unscaled time. DramaBegin events fire only
	/// when every DramaBegin condition of the entry agrees.
	/// </summary>
	private void PlayOpen()
	{
		Sound.PlayUISoundClip("UI_talk", 0, "SoundClips/UISoundClips/");
		BoxObj.transform.localScale = Vector3.zero;
		BoxObj.transform.DOScale(1f, 0.2f).SetEase(Ease.InQuad).SetUpdate(true);
		Arrow.localScale = Vector3.zero;
		Arrow.DOScale(1f, 0.2f).SetEase(Ease.InQuad).SetUpdate(true);

		var condiList = LObjectIndex.ListGateGameConditionByTypeAndOwnerID(GateModelType.DramaBegin, dramaData.ID)
			.Select<EGateGameCondition, EGameCondition>(c => c).ToList();
		if (ConditionsManager.AllConditionsAgreedEx(condiList, null)) {
			EventManager.ExcuteAllEvent(LObjectIndex.ListGateGameEventByTypeAndOwnerID(GateModelType.DramaBegin, dramaData.ID), gameObject);
		}
		
	}

	public void Hide()
	{
		// For a NotEndDrama entry only the InDrama flag is cleared and the game is not resumed.
		if (!dramaData.NotEndDrama) {
			LGame.Resume(gameObject, true, false);
			LGame.SetDrama (false);
		} else {
			LGame.InDrama = false;
		}
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The selected item is the first child whose "Bg" child is active.
	/// </summary>
	private Transform FindSelectedItem()
	{
		for (int i = 0; i < SelectItems.transform.childCount; i++) {
			var item = SelectItems.transform.GetChild(i);
			if (item.Find("Bg").gameObject.activeInHierarchy) {
				return item;
			}
		}
		return null;
	}

	private int FindSelectedItemIndex()
	{
		for (int i = 0; i < SelectItems.transform.childCount; i++) {
			if (SelectItems.transform.GetChild(i).Find("Bg").gameObject.activeInHierarchy) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Clamps the index to 0 and then to min(childCount, items) - 1. With no items it ends at -1,
	/// so every highlight is hidden. The chosen "Bg" pops in from zero scale over 0.1s.
	/// </summary>
	private void SetSelectedItemIndex(int index)
	{
		if (index < 0) {
			index = 0;
		}
		if (index > Mathf.Min (SelectItems.transform.childCount, dramaData.DramaItems.Count) - 1) {
			index = Mathf.Min (SelectItems.transform.childCount, dramaData.DramaItems.Count) - 1;
		}
		for (int i = 0; i < SelectItems.transform.childCount; i++) {
			var item = SelectItems.transform.GetChild (i);
			var targetnode = item.Find ("Bg").gameObject;
			if (index == i) {
				targetnode.SetActive (true);
				targetnode.transform.localScale = new Vector3 (0, 0, 1);
				targetnode.transform.DOScale (1f, 0.1f).SetEase (Ease.InQuad).SetUpdate (true);
			} else {
				targetnode.SetActive (false);
			}
		}
	}
	
	private void UpdatePosition()
	{
		if (targetObj != null) {
			// The anchor point is the collider height plus 0.2 above the target, or 2 units when
			// there is no BoxCollider.
			float height = 2;
			if (targetObj.GetComponent<BoxCollider> () != null) {
				height = targetObj.GetComponent<BoxCollider> ().size.y + 0.2f;
			}
			var coord = targetObj.transform.position + new Vector3 (0, height, 0);
			var screenPos = LWeather.GetGateCamera ().GetComponent<Camera> ().WorldToScreenPoint (coord);
			// The arrow keeps the unclamped point.
			var target = new Vector3 (screenPos.x, screenPos.y, screenPos.z);
			// The box's x stays between 400 and Screen.width - 400 pixels. On a 1920-wide screen,
			// x = 100 becomes 400 while the arrow stays at 100.
			if (screenPos.x - 400 < 0) {
				screenPos.x = 400;
			}
			if (screenPos.x + 400 > Screen.width) {
				screenPos.x = Screen.width - 400;
			}
			// Screen pixels are scaled to a 1920x1080 layout; on a 1280-wide screen x = 640
			// becomes 960.
			Arrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(target.x  * 1920 / Screen.width, target.y * 1080 / Screen.height);
			BoxObj.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (screenPos.x * 1920 / Screen.width, screenPos.y * 1080 / Screen.height);
		}
	}
}
