/*
 * Runs one playing card: it shows its face or back by reordering two child images, keeps its pile
 * type, slot and index, and animates moves, flips and the end-of-game flight with iTween tweens
 * and coroutines. The static counter iCanTouch goes up when a move or flip coroutine starts or a
 * drag begins, and down when they finish, and pointer-down does nothing while it is positive. A
 * drag starts in OnPointerDown, follows the pointer in FixedUpdate through the board's moving
 * pile, and ends in OnPointerUp, which hands the drop to the board.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class Card : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	/// <summary>
	/// Set while dealing: MoveAnimation then uses SHUFFLE_TIME and turns face-up cards over on the
	/// way.
	/// </summary>
	public static bool bDistributing;

	public Suit eSuit;
	public Value eValue;
	public bool bFaceup;
	public Where eWhere;
	public bool isToMyPos;
	private int izOrder;
	private int iIndex;
	/// <summary>
	/// Slot number within the pile type, such as which of the four foundations; -1 when SetWhere is
	/// called without a tag.
	/// </summary>
	public int iTag;

	private Sprite sprUp;
	public Image imgGlow;
	public Image imgBack;
	public Image imgUp;
	public RectTransform rcTransform;
	/// <summary>
	/// World z taken at Create and used as the target z of every tween, so moves keep the card's
	/// original depth.
	/// </summary>
	public float fPosZ;

	private Vector3 posTouch;
	public Vector2 posTo;
	/// <summary>
	/// Offset from the card's position to the grab point, with z zeroed, subtracted while dragging
	/// so the card does not jump under the pointer.
	/// </summary>
	public Vector3 delta;
	public bool bTouched;
	public bool bMoving;
	public bool bLast = true;
	public static int iCanTouch = 0;


	public override string ToString()
	{
		return string.Format("[Card] " + eSuit + " " + eValue);
	}

	// Use this for initialization
	void Start ()
	{
				
	}

	void FixedUpdate()
	{
		if(bTouched)
		{
			Vector3 vec = Input.mousePosition;
			// A drag only begins once the pointer leaves the screen point recorded at press, so a
			// tap without movement never scales or moves the pile.
			if (!bMoving) {
				if (vec != posTouch) {
					GameBoard.GetInstance.pileMoving.Scale (true);
					bMoving = true;
				} else {
					return;
				}
			}
			// Fixed depth for the screen-to-world conversion; it matches the value used in
			// OnPointerDown, so delta stays consistent.
			vec.z = 100;
			vec = Camera.main.ScreenToWorldPoint(vec);
			vec -= delta;
			transform.position = vec;
			GameBoard.GetInstance.pileMoving.UpdatePos();
		}
	}

	public void Create(Suit _suit, Value _value, bool _faceup = false, int _zorder = 0)
	{
		eSuit = _suit;
		eValue = _value;
		bFaceup = _faceup;
		izOrder = _zorder;

		// The sprite table is indexed by the numeric values of the suit and rank enums.
		imgUp.sprite = GameBoard.GetInstance.sprCard[(int)eSuit, (int)eValue];

		SetFaceup (bFaceup);
		SetGlow(false);
		transform.SetParent (GameBoard.GetInstance.imgGameBoard.transform);
		// New cards start at the stock's position; MoveToMyPos later carries them to their pile.
		transform.position = GameBoard.GetInstance.trStock.transform.position;
		fPosZ = transform.position.z;
		transform.localScale = Vector2.one;
	}

	public static string GetSuitName(Suit suit)
	{
		string s = string.Empty;
		switch(suit)
		{
		case Suit.Spade: s = "spade"; break;
		case Suit.Heart: s = "heart"; break;
		case Suit.Club: s = "club"; break;
		case Suit.Diamond: s = "diamond"; break;
		}
		return s;
	}

	public void SetFaceup(bool _faceup)
	{
		bFaceup = _faceup;
		// The child with the higher sibling index draws on top, so swapping indexes 0 and 1 shows
		// the face or the back.
		imgUp.transform.SetSiblingIndex (bFaceup ? 1 : 0);
		imgBack.transform.SetSiblingIndex (bFaceup ? 0 : 1);
	}

	public void SetIndex(int index, bool updatezorder = true)
	{
		iIndex = index;
		if (updatezorder) {
			UpdateZorder ();
		}
	}

	public int GetIndex()
	{
		return iIndex;
	}

	public void UpdateZorder()
	{
		// Sibling order is offset by 200, e.g. index 3 gives 203; higher cards in a pile draw
		// later and cover lower ones.
		izOrder = 200 + iIndex;
		transform.SetSiblingIndex (izOrder);
	}

	public void SetWhere(Where _where, int _tag = -1)
	{
		eWhere = _where;
		iTag = _tag;
	}

	public void SetGlow(bool _glow)
	{
		imgGlow.enabled = _glow;
	}

	public bool isRed()
	{
		return (eSuit == Suit.Heart || eSuit == Suit.Diamond);
	}

	public void MoveToMyPos(bool fromStock = false, bool toStock = false)
	{
		switch (eWhere) {
		case Where.TABLEAU:
			posTo = GameBoard.GetInstance.pileTableau.GetMyPos (this);
			break;
		case Where.WASTE:
			posTo = GameBoard.GetInstance.pileWaste.GetMyPos (this);
			break;
		case Where.STOCK:
			posTo = GameBoard.GetInstance.pileStock.GetMyPos ();
			break;
		case Where.FOUNDATION:
			posTo = GameBoard.GetInstance.pileFoundation.GetMyPos (this);
			break;
		}

		// fromStock and toStock select the hinge flip animations; if both are true, fromStock
		// wins.
		if (fromStock) {
			StartCoroutine ("MoveFromStockToWaste");
		} else if (toStock) {
			StartCoroutine ("MoveFromWasteToStock");
		} else {
			StartCoroutine ("MoveAnimation");
		}
	}

	IEnumerator MoveAnimation()
	{
		++iCanTouch;
		float time = bDistributing ? Global.SHUFFLE_TIME : Global.CARD_MOVE_TIME;
		// Foundation moves take twice as long.
		if (eWhere == Where.FOUNDATION) {
			time *= 2;
		}
		iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (posTo.x, posTo.y, fPosZ), "islocal", false, "easetype", iTween.EaseType.linear, "time", time));

		if (bDistributing) {
			if (!bFaceup) {
				yield return new WaitForSeconds (time);
			} else {
				SetFaceup (false);
				Vector3 angle = transform.eulerAngles;
				angle.x = 0;
				transform.eulerAngles = angle;
				// Turns from 0 to 100 degrees in ten 10-degree steps, shows the face at 90 degrees
				// where the card is edge-on, then turns back; twenty waits of time/20 make the
				// flip last as long as the tween.
				for (int i = 0; i < 10; ++i) {
					angle.x += 10;
					transform.eulerAngles = angle;
					yield return new WaitForSeconds (time / 20);
				}
				angle.x = 90;
				transform.eulerAngles = angle;
				SetFaceup (true);
				for (int i = 0; i < 10; ++i) {
					angle.x -= 10;
					transform.eulerAngles = angle;
					yield return new WaitForSeconds (time / 20);
				}
				angle.x = 0;
				transform.eulerAngles = angle;
			}
		} else {
			yield return new WaitForSeconds (time);
		}
		// Places the card on posTo once the wait is over, then releases the touch lock.
		transform.position = posTo;
		--iCanTouch;
		isToMyPos = true;
	}

	/// <summary>
	/// Twenty steps of CARD_FLIP_TIME/10, so a flip takes twice CARD_FLIP_TIME; the face changes at
	/// 90 degrees, where the card is edge-on.
	/// </summary>
	IEnumerator FlipAnimation(bool faceup = true)
	{
		++iCanTouch;
		Vector3 angle = transform.eulerAngles;
		angle.x = 0;
		transform.eulerAngles = angle;
		for (int i = 0; i < 10; ++i) {
			angle.x += 10;
			transform.eulerAngles = angle;
			yield return new WaitForSeconds (Global.CARD_FLIP_TIME / 10f);
		}
		angle.x = 90;
		transform.eulerAngles = angle;
		SetFaceup (faceup);
		for (int i = 0; i < 10; ++i) {
			angle.x -= 10;
			transform.eulerAngles = angle;
			yield return new WaitForSeconds (Global.CARD_FLIP_TIME / 10f);
		}
		angle.x = 0;
		transform.eulerAngles = angle;
		--iCanTouch;
	}

	/// <summary>
	/// Clears the y rotation that the hinge flips leave on the card and on both faces.
	/// </summary>
	private void InitAngles()
	{
		Vector3 angle = transform.eulerAngles;
		angle.y = 0;
		transform.eulerAngles = angle;

		angle = imgUp.transform.eulerAngles;
		angle.y = 0;
		imgUp.transform.eulerAngles = angle;

		angle = imgBack.transform.eulerAngles;
		angle.y = 0;
		imgBack.transform.eulerAngles = angle;
	}

	IEnumerator MoveFromStockToWaste()
	{
		++iCanTouch;
		// The pivot moves to the card's left edge so the y rotation swings the card like a hinge.
		// The start point shifts left by half a width to keep the card in place. The target shifts
		// right by half a width because at 180 degrees the card lies left of its pivot, centred on
		// the original posTo.
		posTo.x += GameBoard.Card_Width / 2;
		float time = Global.STOCK_TO_WASTE;
		Vector3 pos = transform.position;
		pos.x -= GameBoard.Card_Width / 2;
		transform.position = pos;
		rcTransform.pivot = new Vector3 (0, 0.5f, 0);
		iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (posTo.x, posTo.y, fPosZ), "islocal", false, "easetype", iTween.EaseType.linear, "time", time));

		Vector3 angle = transform.eulerAngles;
		angle.y = 0;
		transform.eulerAngles = angle;
		for (int i = 0; i < 5; ++i) {
			// Each step is 20 degrees (720/36); five steps turn the card from 0 to 100 over half
			// of STOCK_TO_WASTE.
			angle.y += 360f * 2 / 36f;
			transform.eulerAngles = angle;
			yield return new WaitForSeconds (time / 10);
		}

		SetFaceup (true);
		// At the 90-degree point the face is set to world y 270, which is 180 relative to the
		// card, so it shows unmirrored once the card reaches 180.
		angle = imgUp.transform.eulerAngles;
		angle.y = 270;
		imgUp.transform.eulerAngles = angle;

		angle = transform.eulerAngles;
		angle.y = 90;
		transform.eulerAngles = angle;
		for (int i = 0; i < 5; ++i) {
			angle.y += 360f * 2 / 36f;
			// Clamp: 90 plus five 20-degree steps would reach 190.
			if (angle.y > 180)
				angle.y = 180;
			transform.eulerAngles = angle;
			yield return new WaitForSeconds (time / 10);
		}
		angle.y = 180;
		transform.eulerAngles = angle;
		yield return new WaitForSeconds (0.01f);
		// Removes the half-width offset from posTo, restores the centre pivot and zeroes the y
		// angles, so the card ends flat at its slot.
		posTo.x -= GameBoard.Card_Width / 2;
		transform.position = posTo;
		rcTransform.pivot = new Vector3 (0.5f, 0.5f, 0);
		InitAngles ();
		isToMyPos = true;
		--iCanTouch;
	}

	IEnumerator MoveFromWasteToStock()
	{
		// Works on a copy, so the posTo field is left unchanged.
		Vector3 posTo1 = posTo;
		++iCanTouch;
		posTo1.x -= GameBoard.Card_Width / 2;
		float time = Global.STOCK_TO_WASTE;
		Vector3 angle = transform.eulerAngles;
		angle.y = 180;
		transform.eulerAngles = angle;
		Vector3 pos = transform.position;
		// Mirror of the stock-to-waste move: the card starts at 180 degrees, so with the left-edge
		// pivot the start point shifts right by half a width to stay in place.
		pos.x += GameBoard.Card_Width / 2;
		transform.position = pos;
		rcTransform.pivot = new Vector3 (0, 0.5f, 0);
		iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (posTo1.x, posTo1.y, fPosZ), "islocal", false, "easetype", iTween.EaseType.easeOutSine, "time", time));

		angle.y = 180;
		for (int i = 0; i < 5; ++i) {
			angle.y -= 360f * 2 / 36f;
			transform.eulerAngles = angle;
			yield return new WaitForSeconds (time / 10);
		}
		angle.y = 90;
		transform.eulerAngles = angle;
		SetFaceup (false);
		// Sibling order is refreshed while the card is edge-on.
		UpdateZorder ();


		for (int i = 0; i < 5; ++i) {
			angle.y -= 360f * 2 / 36f;
			// Clamp: 90 minus five 20-degree steps would reach -10.
			if (angle.y < 0)
				angle.y = 0;
			transform.eulerAngles = angle;
			yield return new WaitForSeconds (time / 10);
		}
		angle.y = 0;
		transform.eulerAngles = angle;
		yield return new WaitForSeconds (0.01f);
		posTo1.x += GameBoard.Card_Width / 2;
		transform.position = posTo1;
		rcTransform.pivot = new Vector3 (0.5f, 0.5f, 0);
		InitAngles ();
		isToMyPos = true;
		--iCanTouch;
	}

	IEnumerator FadeAnimation()
	{
		float alphaPer = 0;
		float alphaFrom = 1;
		float alphaTo = 0.5f;

		while (alphaPer < 1) {
			alphaPer += 0.1f;
			// The lerp starts from the value reached so far, so each step closes a growing share
			// of the remaining gap; once alphaPer reaches 1 the value equals alphaTo.
			alphaFrom = Mathf.Lerp (alphaFrom, alphaTo, alphaPer);
			UpdateAlpha (alphaFrom);
			yield return new WaitForSeconds (Global.CARD_FLIP_TIME / 10);
		}

		alphaFrom = 0.5f;
		alphaTo = 1;
		alphaPer = 0;

		while (alphaPer < 1) {
			alphaPer += 0.1f;
			alphaFrom = Mathf.Lerp (alphaFrom, alphaTo, alphaPer);
			UpdateAlpha (alphaFrom);
			yield return new WaitForSeconds (Global.CARD_FLIP_TIME / 10);
		}
	}

	/// <summary>
	/// Flies the card to the stock along a curved three-point path while spinning; mode sets the
	/// height of the path's midpoint.
	/// </summary>
	IEnumerator EndAnimation(int mode)
	{
		float time = Global.FOUNDATION_TO_STOCK;
		// The reference height is the vertical gap between the stock and the first tableau column.
		float height = Mathf.Abs (GameBoard.GetInstance.trStock.position.y - GameBoard.GetInstance.trTableau [0].position.y);
		Vector3[] path = new Vector3[3];
		path [0] = transform.position;
		path [2] = GameBoard.GetInstance.trStock.position;
		path [1].x = (path [0].x + path [2].x) / 2;
		path [1].z = path [0].z;
		// Midpoint y by mode: 0 lowers it by half the height, 1 by the full height, 2 raises it by
		// a quarter, and 3 lowers it by a fifth; any other mode leaves it at 0.
		if (mode == 0) {
			path [1].y = path [0].y - height / 2;
		} else if (mode == 1) {
			path [1].y = path [0].y - height;
		} else if (mode == 2) {
			path [1].y = path [0].y + height / 4;
		} else if (mode == 3) {
			path [1].y = path [0].y - height / 5;
		}
		iTween.MoveTo (gameObject, iTween.Hash ("path", path, "time", time, "islocal", false, "easetype", iTween.EaseType.linear));

		Vector3 angle = transform.eulerAngles;
		angle.z = 0;
		transform.eulerAngles = angle;
		// Thirty 12-degree steps make one full turn around z. Steps 10 to 19 each add 18 degrees
		// around y, turning the card 180 degrees. At step 15 the y gain is 90 and the card is
		// edge-on, so it goes face down there. The 30 waits of time/35 end before the path tween
		// does.
		for (int i = 0; i < 30; ++i) {
			angle.z += 360f / 30;
			if (i > 9 && i < 20) {
				if (i == 15) {
					SetFaceup (false);
				}
				angle.y += 360f / 20;
			}
			transform.eulerAngles = angle;
			yield return new WaitForSeconds (time / 35);
		}
	}

	private void UpdateAlpha(float alpha)
	{
	}

	public void Remove()
	{
		Destroy (this.gameObject);
	}

	#region Touch Event

	public void OnPointerDown(PointerEventData eventData)
	{
		// Any running animation or drag, or a pause, blocks new input.
		if (iCanTouch > 0 || GameManager.GetInstance.bPause) {
			return;
		}
		// Face-down cards cannot be picked up; only a tap on the stock acts, drawing to the waste.
		if (!bFaceup) {
			switch (eWhere)
			{
			case Where.TABLEAU:
				break;
			case Where.STOCK:
				GameBoard.GetInstance.StockToWaste ();
				break;
			case Where.WASTE:
				break;
			case Where.FOUNDATION:
				break;
			}
			return;
		}
		bool good = false;
		// Face-up tableau cards can always be picked; waste and foundation cards only when they
		// are on top. A face-up stock card is not picked.
		switch (eWhere)
		{
		case Where.TABLEAU:
			good = true;
			break;
		case Where.WASTE:
			if (GameBoard.GetInstance.pileWaste.IsLast (this)) {
				good = true;
			}
			break;
		case Where.FOUNDATION:
			if (GameBoard.GetInstance.pileFoundation.IsLast (this)) {
				good = true;
			}
			break;
		}


		if (good) {
			bTouched = true;
			bMoving = false;
			// Holds the touch lock for the whole drag; OnPointerUp or Shake releases it.
			++iCanTouch;
			Vector3 vec = Input.mousePosition;
			posTouch = vec;
			vec.z = 100;
			vec = Camera.main.ScreenToWorldPoint (vec);
			// Grab offset in world space, at the same depth FixedUpdate uses.
			delta = vec - transform.position;
			delta.z = 0;
			GameBoard.GetInstance.PickedEvent (this);
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (bTouched) {
			// The count is read before ReleasedEvent, which may change the moving pile.
			int iCardlist = GameBoard.GetInstance.pileMoving.GetList().Count;
			bool success = GameBoard.GetInstance.ReleasedEvent();
			// A single card released without dragging, with ReleasedEvent returning true, plays
			// the fail sound and shakes. Shake clears the drag state and the lock after its 0.1 s.
			if (!bMoving && success == true && iCardlist == 1) {
				GameManager.soundManager.PlaySfx (SoundManager.SFX_FAIL, 1);
				StartCoroutine ("Shake");
				return;
			}
			bTouched = false;
			bMoving = false;
			--iCanTouch;
		}
	}

	void OnApplicationPause (bool pauseStatus)
	{
		// Ends any drag when the app pauses or resumes; OnPointerUp does not read its argument, so
		// null is passed.
		OnPointerUp (null);
	}

	IEnumerator Shake()
	{
		iTween.ShakePosition (gameObject, new Vector3 (3, 0, 0), 0.1f);
		yield return new WaitForSeconds (0.1f);
		bTouched = false;
		bMoving = false;
		--iCanTouch;
	}
	#endregion
}
