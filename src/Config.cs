/*
 * Holds game settings read from an XML text resource: a horizontal-mode flag, a version number and
 * five upgrade tables. Each upgrade table is a pair of per-level arrays, one of counts and one of
 * correction factors. The constructor sizes every table to cLevelCount entries, all zero. Load()
 * then fills them from the root element's attributes through _LoadUpgradeTable, so the values mean
 * nothing until Load() has run.
 */
using System;
using System.Xml;
using UnityEngine;

public class Config
{
    public const string cConfigPath = "Config";
    public const int cLevelCount = 10;
    /// <summary>
    /// Highest level index, one below cLevelCount, so valid table indices run from 0 to 9.
    /// </summary>
    public const int cMaxLevel = 9;

    public bool mHorizontalMode;
    public int mVersionNumber;
    public int[] mStartingSizeMejooCountTable;
    public float[] mStartingSizeCorrectionTable;
    public int[] mMaxSizeMejooCountTable;
    public float[] mMaxSizeCorrectionTable;
    public int[] mStickingSizeMejooCountTable;
    public float[] mStickingSizeCorrectionTable;
    public int[] mStickingSpeedMejooCountTable;
    public float[] mStickingSpeedCorrectionTable;
    public int[] mBombRangeMejooCountTable;
    public float[] mBombRangeCorrectionTable;

    public Config()
    {
        mHorizontalMode = false;

        mVersionNumber = 0;
        mStartingSizeMejooCountTable = new int[cLevelCount];
        mStartingSizeCorrectionTable = new float[cLevelCount];
        mMaxSizeMejooCountTable = new int[cLevelCount];
        mMaxSizeCorrectionTable = new float[cLevelCount];
        mStickingSizeMejooCountTable = new int[cLevelCount];
        mStickingSizeCorrectionTable = new float[cLevelCount];
        mStickingSpeedMejooCountTable = new int[cLevelCount];
        mStickingSpeedCorrectionTable = new float[cLevelCount];
        mBombRangeMejooCountTable = new int[cLevelCount];
        mBombRangeCorrectionTable = new float[cLevelCount];
    }

    // Load
    public void Load()
    {
        // 設定データの読み込み
        XmlDocument lConfigXmlDocument = new XmlDocument();
        TextAsset lConfigTextAsset = (TextAsset)Resources.Load(cConfigPath, typeof(TextAsset));
        // A missing resource only logs and returns, leaving every table at zero and
        // mHorizontalMode false.
        if (lConfigTextAsset == null)
        {
            Debug.LogError("can't load config file '" + Config.cConfigPath + "'");
            return;
        }
        lConfigXmlDocument.LoadXml(lConfigTextAsset.text);
        XmlElement lConfigElement = lConfigXmlDocument.DocumentElement;
        string lHorizontalModeAttr = lConfigElement.GetAttribute("bHorizontalMode");
        // Only an attribute equal to "true" turns the mode on; a missing attribute reads as empty
        // and gives false.
        mHorizontalMode = lHorizontalModeAttr.CompareTo("true") == 0;

        string lVersionNumberAttr = lConfigElement.GetAttribute("iVersionNumber");
        // Without the attribute the version keeps its previous value, zero after construction; a
        // non-numeric value makes int.Parse throw.
        if (lVersionNumberAttr.Length > 0)
        {
            mVersionNumber = int.Parse(lVersionNumberAttr);
        }

        _LoadUpgradeTable(lConfigElement, "iStartingSize", mStartingSizeMejooCountTable, mStartingSizeCorrectionTable);
        _LoadUpgradeTable(lConfigElement, "iMaxSize", mMaxSizeMejooCountTable, mMaxSizeCorrectionTable);
        _LoadUpgradeTable(lConfigElement, "iStickingSize", mStickingSizeMejooCountTable, mStickingSizeCorrectionTable);
        _LoadUpgradeTable(lConfigElement, "iStickingSpeed", mStickingSpeedMejooCountTable, mStickingSpeedCorrectionTable);
        _LoadUpgradeTable(lConfigElement, "iBombRange", mBombRangeMejooCountTable, mBombRangeCorrectionTable);
    }

    // Load Upgrade Table
    private void _LoadUpgradeTable(XmlElement pConfigNode, string pTableName, int[] pMejooCountTable, float[] pCorrectionTable)
    {
        // Each level i reads two attributes built from the table name, for example
        // iMaxSizeMejooCount3 and iMaxSizeCorrection3 for level 3 of iMaxSize. A missing attribute
        // only logs and leaves that entry as it was.
        for (int i = 0; i < cLevelCount; i++)
        {
            string lMejooCountAttr = pConfigNode.GetAttribute(string.Format("{0}MejooCount{1}", pTableName, i));
            if (lMejooCountAttr.Length > 0)
            {
                pMejooCountTable[i] = int.Parse(lMejooCountAttr);
            }
            else
            {
                Debug.LogError("can't load " + pTableName);
            }
            string lCorrectionAttr = pConfigNode.GetAttribute(string.Format("{0}Correction{1}", pTableName, i));
            if (lCorrectionAttr.Length > 0)
            {
                // Corrections are stored as whole-number percentages and scaled to a fraction: an
                // attribute of 150 becomes 1.5f, and 5 becomes 0.05f.
                pCorrectionTable[i] = int.Parse(lCorrectionAttr) * 0.01f;
            }
            else
            {
                Debug.LogError("can't load " + pTableName);
            }
        }
    }
}
