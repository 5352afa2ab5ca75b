/*
 * Shows the friend leaderboard for one day. Load stores the day, resets every row and asks
 * aGooglePlayUgs for that day's board. _OnLoadLeaderBoard fills a row for each score and collects
 * picture URIs, and _LoadPictures then fetches the pictures one at a time through AndroidManager.
 * mLoadingPictureIndex marks the row whose image callback is pending. When not logged in, _Reset
 * shows vGooglePlusButton instead, and its login callback reloads. While this object is enabled,
 * the listed colliders are switched off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LeaderBoard : MonoBehaviour {

	public const float cWaitingSpriteHideDelay = 0.333f;

	public UILabel[]				vFriendRankLabels;
	public UISprite[]				vFriendIconSprites;
	public UISprite[]				vFriendFrameSprites;
	public Renderer[]				vFriendPictureRenderers;
	public UILabel[]				vFriendNameLabels;
	public UILabel[]				vFriendScoreLabels;
	public GooglePlusButton			vGooglePlusButton;
	public GooglePlayUgsShowLeaderBoard	vGooglePlayUgsShowLeaderBoard;
	public UISprite					vWaitingSprite;
	public RealTimeObject			vRealTimeObject;
	public Collider[]				vDisalbeColliders;

	private int						mDay;
	private string[]				mFriendPictureUris;
	private int						mLoadingPictureIndex;

	public int aDay { get { return mDay; } }

	// Use this for initialization
	void Start () {
		// All six arrays are indexed by the same row number, with vFriendNameLabels.Length as the
		// row count, so their lengths must match.
		if (vFriendRankLabels.Length != GooglePlayUgs.cFriendLeaderBoardCount)				Debug.LogError("vFriendRankLabels.Length mismatch - " + this);
		if (vFriendIconSprites.Length != GooglePlayUgs.cFriendLeaderBoardCount)				Debug.LogError("vFriendIconSprites.Length mismatch - " + this);
		if (vFriendFrameSprites.Length != GooglePlayUgs.cFriendLeaderBoardCount)			Debug.LogError("vFriendFrameSprites.Length mismatch - " + this);
		if (vFriendPictureRenderers.Length != GooglePlayUgs.cFriendLeaderBoardCount)		Debug.LogError("vFriendPictureRenderers.Length mismatch - " + this);
		if (vFriendNameLabels.Length != GooglePlayUgs.cFriendLeaderBoardCount)				Debug.LogError("vFriendNameLabels.Length mismatch - " + this);
		if (vFriendScoreLabels.Length != GooglePlayUgs.cFriendLeaderBoardCount)				Debug.LogError("vFriendScoreLabels.Length mismatch - " + this);
		if (vGooglePlusButton == null)					Debug.LogError("vGooglePlusButton is empty - " + this);
		if (vGooglePlayUgsShowLeaderBoard == null)		Debug.LogError("vGooglePlayUgsShowLeaderBoard is empty - " + this);
		if (vWaitingSprite == null)						Debug.LogError("vWaitingSprite is empty - " + this);
		
		_Reset();
	}
	
	// Update is called once per frame
	void Update () {
		// The waiting sprite only fades once row 0 is visible, which _OnLoadLeaderBoard does when
		// a first score exists.
		if (vWaitingSprite.gameObject.activeInHierarchy && vFriendRankLabels[0].gameObject.activeInHierarchy) {
			_UpdateWaitingSprite();
		}
	}

	void OnEnable() {
		for (int iCollider = 0; iCollider < vDisalbeColliders.Length; iCollider++) {
			// Null entries are skipped, and OnDisable re-enables the same colliders.
			if (vDisalbeColliders[iCollider] != null) {
				vDisalbeColliders[iCollider].enabled = false;
			}
		}
	}

	void OnDisable() {
		for (int iCollider = 0; iCollider < vDisalbeColliders.Length; iCollider++) {
			if (vDisalbeColliders[iCollider] != null) {
				vDisalbeColliders[iCollider].enabled = true;
			}
		}
	}

	public void Load(int pDay) {
		mDay = pDay;
		_Reset();

		// pDay indexes aLeaderBoardIds, so it must be within that list.
		string lLeaderBoardId = PlayData.sInstance.aLeaderBoardIds[pDay];
		PlayData.sInstance.aGooglePlayUgs.LoadLeaderBoard(lLeaderBoardId, _OnLoadLeaderBoard);
	}

	/// <summary>
	/// Chooses the login button or the board by login state, then hides every row. The waiting
	/// sprite is reset to full alpha here because Update fades it.
	/// </summary>
	void _Reset() {
		if (!PlayData.sInstance.aGooglePlayUgs.aIsLogin) {
			vGooglePlusButton.gameObject.SetActive(true);
			vGooglePlusButton.aOnLoginDelegate = _OnLogin;
			vGooglePlayUgsShowLeaderBoard.gameObject.SetActive(false);
			vWaitingSprite.gameObject.SetActive(false);
		} else {
			vGooglePlusButton.gameObject.SetActive(false);
			vGooglePlayUgsShowLeaderBoard.gameObject.SetActive(true);
			vWaitingSprite.gameObject.SetActive(true);
			vWaitingSprite.alpha = 1f;
		}

		// Allocated once and reused. string.Empty marks a row with no picture for _LoadPictures.
		if (mFriendPictureUris == null) {
			mFriendPictureUris = new string[vFriendNameLabels.Length];
		}
		// -1 means no image is pending, so a late _OnLoadImage is ignored and a waiting
		// _LoadPictures moves on to the next row.
		mLoadingPictureIndex = -1;
		for (int iFriend = 0; iFriend < vFriendNameLabels.Length; iFriend++) {
			vFriendRankLabels[iFriend].gameObject.SetActive(false);
			vFriendIconSprites[iFriend].gameObject.SetActive(false);
			vFriendFrameSprites[iFriend].gameObject.SetActive(false);
			vFriendPictureRenderers[iFriend].gameObject.SetActive(false);
			vFriendNameLabels[iFriend].gameObject.SetActive(false);
			vFriendScoreLabels[iFriend].gameObject.SetActive(false);
			mFriendPictureUris[iFriend] = string.Empty;
		}
	}
	
	void _OnLogin(bool pIsSuccess) {
		vWaitingSprite.gameObject.SetActive(true);
		vWaitingSprite.alpha = 1f;

		// Reloads the stored day whatever pIsSuccess is. _Reset in Load checks the login state
		// again and picks the login button or the board.
		Load(mDay);
	}
	
	void _OnLoadLeaderBoard(bool pIsSuccess) {
		// With no score to show, Update never fades the waiting sprite, so it is hidden here.
		if (!pIsSuccess || PlayData.sInstance.aGooglePlayUgs.aFriendLeaderboardScores[0] == null)	vWaitingSprite.gameObject.SetActive(false);
		if (!pIsSuccess)		return;
		
		Ugs.LeaderboardScore[] lLeaderboardScoreList = PlayData.sInstance.aGooglePlayUgs.aFriendLeaderboardScores;
		for (int iFriend = 0; iFriend < vFriendNameLabels.Length; iFriend++) {
			// Rows past the returned list, or with a null score, stay hidden and keep an empty
			// picture URI.
			if (iFriend < lLeaderboardScoreList.Length && lLeaderboardScoreList[iFriend] != null) {
				vFriendRankLabels[iFriend].gameObject.SetActive(true);
				// Row 0 keeps its authored rank text, while other rows show the score's Rank.
				if (iFriend > 0)				vFriendRankLabels[iFriend].text		= "Circle\nNo." + lLeaderboardScoreList[iFriend].Rank;
				vFriendIconSprites[iFriend].gameObject.SetActive(true);
				vFriendNameLabels[iFriend].gameObject.SetActive(true);
				vFriendNameLabels[iFriend].text = lLeaderboardScoreList[iFriend].ScoreHolderName;
				vFriendScoreLabels[iFriend].gameObject.SetActive(true);
				vFriendScoreLabels[iFriend].text = lLeaderboardScoreList[iFriend].Score.ToString();
				mFriendPictureUris[iFriend] = lLeaderboardScoreList[iFriend].ScoreHolderIconImageUri;
			}
		}
		
		StartCoroutine(_LoadPictures());
	}
	
	IEnumerator _HideWaitingSprite() {
		// Fades the sprite from alpha 1 to 0 over cWaitingSpriteHideDelay seconds, then hides it.
		float lTimer = cWaitingSpriteHideDelay;
		while (lTimer > 0f) {
			float lDeltaTime = (vRealTimeObject != null) ? vRealTimeObject.aRealTimeDelta : Time.deltaTime;
			lTimer -= lDeltaTime;
			vWaitingSprite.alpha = lTimer / cWaitingSpriteHideDelay;
			yield return null;
		}

		vWaitingSprite.alpha = 0f;
		vWaitingSprite.gameObject.SetActive(false);
	}

	void _UpdateWaitingSprite() {
		float lDeltaTime = (vRealTimeObject != null) ? vRealTimeObject.aRealTimeDelta : Time.deltaTime;
		// Linear fade from the current alpha over cWaitingSpriteHideDelay. With a 0.111 s frame,
		// the alpha drops by a third each frame. Real time from vRealTimeObject is used when it is
		// assigned.
		float lAlphaDelta = lDeltaTime / cWaitingSpriteHideDelay;
		if (vWaitingSprite.alpha > lAlphaDelta) {
			vWaitingSprite.alpha -= lAlphaDelta;
		} else {
			vWaitingSprite.alpha = 0f;
			vWaitingSprite.gameObject.SetActive(false);
		}
	}

	IEnumerator _ShowUserIcon(string pIconUri, bool pIsContentUri) {
		string lRealIconUri;
		if (pIsContentUri) {
			System.Uri lUri = new System.Uri(pIconUri);														// デバイスの中身のURIから、アプリの中身のURIにするため変換する。
			lRealIconUri = lUri.AbsolutePath;

			// 中国のためメモ：中国のAndroidはUriから上のやり方で取得することができないので、下のように取得する
			lRealIconUri = AndroidManager.GetInstance().CallJavaFuncString("getRealUri", pIconUri);
		} else {
			lRealIconUri = pIconUri;
		}

		yield return null;
	}

	IEnumerator _LoadPictures() {
		for (int iFriend = 0; iFriend < mFriendPictureUris.Length; iFriend++) {
			if (mFriendPictureUris[iFriend].Length > 0) {
				// 画像読み込みのコールバック追加
				AndroidManager.GetInstance().mOnLoadImageDelegate	= _OnLoadImage;
				// The delegate and index are set before the call, so _OnLoadImage knows which row
				// the image belongs to.
				mLoadingPictureIndex = iFriend;

				// 画像読み込み
				AndroidManager.GetInstance().CallJavaFuncString("getRealUri", mFriendPictureUris[iFriend]);
				
				// 上で画像読み込みのコールバック追加したが、Loadが終わらないといけないので、loopに入る
				while (mLoadingPictureIndex >= 0) {
					// Stays on this row until _OnLoadImage or _Reset puts the index back to -1.
					yield return null;
				}
			}
		}
	}

	void _OnLoadImage(string pStringImageBuffer) {
		if (mLoadingPictureIndex < 0)		return;

		// 画像をデコード、テクスチャに貼る
		byte[] lImageByteBuffer = System.Convert.FromBase64String(pStringImageBuffer);
		// The image arrives as a Base64 string, and LoadImage replaces the 256x256 placeholder
		// size with the decoded image's own size.
		Texture2D lImageTexture = new Texture2D(256, 256);
		lImageTexture.LoadImage(lImageByteBuffer);
		vFriendPictureRenderers[mLoadingPictureIndex].material.mainTexture = lImageTexture;

		// 表示設定
		vFriendIconSprites[mLoadingPictureIndex].gameObject.SetActive(false);
		// The placeholder icon gives way to the frame and picture. Clearing the delegate and index
		// releases _LoadPictures.
		vFriendFrameSprites[mLoadingPictureIndex].gameObject.SetActive(true);
		vFriendPictureRenderers[mLoadingPictureIndex].gameObject.SetActive(true);
		AndroidManager.GetInstance().mOnLoadImageDelegate	= null;
		mLoadingPictureIndex = -1;
	}
}
