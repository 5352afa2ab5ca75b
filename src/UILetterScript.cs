/*
 * Shows one glyph from a letter-sheet texture on a quad by setting the material's texture offset
 * and scale. A letter set before Start is stored and applied once Start has the material; a space
 * hides the renderer instead.
 */
using UnityEngine;

public class UILetterScript : MonoBehaviour
{
	//----------------------------------------
	// Param
	public char aLetter
	{
		get
		{
			return mLetter;
		}
		set
		{
			_SetLetter(value);
		}
	}

	public Color aColor
	{
		get
		{
			return mLetterMaterial.color;
		}
		set
		{
			mLetterMaterial.color = value;
		}
	}

	public float aAspectRatio
	{
		get
		{
			// Width over height of the letter quad, taken from its local scale.
			return transform.localScale.x/transform.localScale.y;
		}
	}

	public float paramLetterLeft;
	public float paramLetterTop;
	public float paramLetterWidth;
	public float paramLetterHeight;
	public float paramSpacingWidth;
	public float paramSpacingHeight;

	public float paramTextureWidth = 1024f;
	public float paramTextureHeight = 1024f;
	public int paramColCount = 26;

	public string paramFirstLetter = "A";
	/// <summary>
	/// Letters are indexed from the first character of paramFirstLetter, and the sheet holds
	/// paramColCount per row.
	/// </summary>
	public int paramLetterCount = 26;
	public string paramDisplayLetter = "A";

	//----------------------------------------
	// Member
	private bool mStarted = false;
	private char mLetter;
	private int mLetterIndex;
	private Vector2 mLetterOffset;
	private Renderer mLetterRenderer;
	private Material mLetterMaterial;

	//==================================================
	// Unity Method
	//==================================================
	void Start() 
	{
		mLetterRenderer = renderer;
		mLetterMaterial = mLetterRenderer.material;

		mStarted = true;

		// A letter still at char 0 was never assigned, so the first character of
		// paramDisplayLetter is shown.
		if ( mLetter == (char)0 )
		{
			_SetLetter(paramDisplayLetter[0]);
		}
		else
		{
			_SetLetter(mLetter);	// 시작 시 초기화
		}
	}
	
	//==================================================
	private void _SetLetter(char pLetter)
	{
		mLetter = pLetter;
		// Before Start the material is unassigned; the letter is only stored, and Start applies
		// it.
		if ( mStarted == false )
			return;

		if ( mLetter != ' ' )
		{
			mLetterRenderer.enabled = true;

			// Index is the distance from the first letter: 'C' - 'A' gives 2, so column 2, row 0
			// with 26 columns.
			mLetterIndex = pLetter - paramFirstLetter[0];
			mLetterOffset = new Vector2(mLetterIndex%paramColCount, mLetterIndex/paramColCount);

			// Same layout as UIImageScript's frames: u from left plus column spacing, v flipped
			// from the top of the row so that its offset marks the glyph's bottom edge.
			mLetterMaterial.mainTextureOffset = new Vector2( (paramLetterLeft+mLetterOffset.x*paramSpacingWidth)/paramTextureWidth, 1f - ((paramLetterTop+mLetterOffset.y*paramSpacingHeight)+paramLetterHeight)/paramTextureHeight );
			mLetterMaterial.mainTextureScale = new Vector2( paramLetterWidth/paramTextureWidth, paramLetterHeight/paramTextureHeight );
		}
		else
		{
			mLetterRenderer.enabled = false;
		}
	}
}
