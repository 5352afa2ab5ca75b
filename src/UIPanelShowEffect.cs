using UnityEngine;

/// <summary>
/// AnimateSprite is 3, between FadeUp and ShakeFadeUp; keep the explicit numbers.
/// </summary>
public enum UIPanelShowEffect
{
	// 静的表示
	Static							= 0,
	// 揺れる
	Shake							= 1,
	// フェードアップ
	FadeUp							= 2,
	AnimateSprite			= 3,
	// 揺れるのは初回のみ
	ShakeFadeUp				= 4,
}
