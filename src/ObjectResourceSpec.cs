/*
 * ObjectResourceDesc is the serialized setup of one resource. ObjectResourceSpec is what
 * ObjectResourceScript builds from it at load time, with at most one category-specific spec
 * filled.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectResourceDesc
{
    /// spec data
    public string mName;

	public string mDataFolder;
	
	public string mXmlPath;
	
	public string mPrefabPath;
	
	public ResourceCategory mCategory;
	
	public ResourceMoving mMoving;
	
	public float mScale;

	public GameObject mPrefab;

    public int mBillboardLibId;
}

[Serializable]
public class ObjectResourceSpec
{
    public ObjectResourceDesc mDesc;

	public GameObject mPrefab;

    public BillboardSpec mBillboardSpec;

	public BillboardExSpec mBillboardExSpec;

	public ModelSpec mModelSpec;
}
