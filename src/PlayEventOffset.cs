using UnityEngine;

/// <summary>
/// Stored as integers; keep existing values fixed when adding members.
/// </summary>
public enum PlayEventOffset
{
	PrevEnd				= 0,// 前のイベントの終了を待つ
	PrevStart			= 1,// もしくは、前のイベントの開始を待つ
	GameStart			= 2,// もしくは、ゲーム開始直後
	Reserve				= 3,// 予約済み
	CheckClear		= 4,// クリア確認(常に最後)
}
