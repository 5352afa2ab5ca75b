/*
 * Loads the table of object resources once and shares it across scenes. Each ObjectResourceDesc
 * yields an ObjectResourceSpec that holds its prefab and, depending on category, a built model,
 * billboard or extended-billboard spec. The first instance loads everything, renames its object to
 * "Loaded Resource" and keeps it alive across scene loads; later instances find that object in
 * Start and reuse its specs. Billboard libraries are instantiated per instance. FindResourceIndex
 * and InstantiateResource read data set up in Start, and InstantiateResource links the new
 * object's script to its spec.
 */
using UnityEngine;

public class ObjectResourceScript : MonoBehaviour
{
    public ObjectResourceDesc[] paramObjectResourceDescs;

    public tk2dBillboardLib[] paramBillboardLibPrefabs;


    // create after load
    private ObjectResourceSpec[] mObjectResourceSpecs;

    /// <summary>
    /// Instantiated copies of paramBillboardLibPrefabs, in the same order, so a desc's
    /// mBillboardLibId indexes this array.
    /// </summary>
    private tk2dBillboardLib[] mBillboardLibs;

    // load info

    private bool mIsLoaded = false;

    /// <summary>
    /// Fraction of descs processed so far, from 0 to 1, exposed through aLoadingRatio.
    /// </summary>
    private float mLoadingRatio = 0;

    public ObjectResourceSpec[] aObjectResourceSpecs
    {
        get
        {
            return mObjectResourceSpecs;
        }
    }

    public tk2dBillboardLib[] aBillboardLibs
    {
        get
        {
            return mBillboardLibs;
        }
    }

    public bool aIsLoaded
    {
        get
        {
            return mIsLoaded;
        }
    }

    public float aLoadingRatio
    {
        get
        {
            return mLoadingRatio;
        }
    }

    void Start()
    {
        // LoadResources leaves a persistent object under this name. If it exists, its
        // already-built specs are reused instead of loading again.
        GameObject lLoadedResourceGameObject = GameObject.Find("Loaded Resource");

        if(lLoadedResourceGameObject == null)
        {
            LoadResources();
        }
        else
        {
            ObjectResourceScript lObjectResourceScript = lLoadedResourceGameObject.GetComponent<ObjectResourceScript>();
            
            // Only the spec array is shared; billboard libraries are still built below for this
            // instance.
            mObjectResourceSpecs = lObjectResourceScript.aObjectResourceSpecs;

            mLoadingRatio = 1f;
            mIsLoaded = true;
        }

        LoadBillboardLibs();
    }

    public void LoadResources()
    {
        // With zero descs the loop never runs, so the ratio division below is never reached with a
        // zero count.
        int lObjectResourceDescCount = paramObjectResourceDescs.Length;
        
        mObjectResourceSpecs = new ObjectResourceSpec[lObjectResourceDescCount];
        
        for(int i = 0; i < lObjectResourceDescCount; i++)
        {
            mObjectResourceSpecs[i] = new ObjectResourceSpec();

            ObjectResourceSpec lObjectResourceSpec = mObjectResourceSpecs[i];

            ObjectResourceDesc lObjectResourceDesc = paramObjectResourceDescs[i];

            lObjectResourceSpec.mDesc = lObjectResourceDesc;

            // load from prefab
            if(lObjectResourceDesc.mPrefab != null)
            {
                lObjectResourceSpec.mPrefab = lObjectResourceDesc.mPrefab;
            }
            else
            {
                lObjectResourceSpec.mPrefab = (GameObject)Resources.Load(lObjectResourceDesc.mPrefabPath, typeof(GameObject));

                if(lObjectResourceSpec.mPrefab == null)
                {
                    Debug.LogError("can't load resource prefab '" + lObjectResourceDesc.mPrefabPath + "'");
                }
            }

            // Only the spec field matching the category is filled and the other two stay null.
            // Sprite fills none, and so does any other value such as None.
            switch(lObjectResourceDesc.mCategory)
            {
            case ResourceCategory.Sprite:
                /// nothing to do.
                break;

            case ResourceCategory.Model:

                ModelSpec lModelSpec = new ModelSpec();

                lModelSpec.Load(lObjectResourceDesc, lObjectResourceSpec.mPrefab);

                lObjectResourceSpec.mModelSpec = lModelSpec;

                break;

            case ResourceCategory.Billboard:

                BillboardSpec lBillboardSpec = new BillboardSpec();

                lBillboardSpec.Load(lObjectResourceDesc, lObjectResourceSpec.mPrefab);

                lObjectResourceSpec.mBillboardSpec = lBillboardSpec;

                break;

            case ResourceCategory.BillboardEx:

                BillboardExSpec lBillboardExSpec = new BillboardExSpec();

                lBillboardExSpec.Load(lObjectResourceDesc, lObjectResourceSpec.mPrefab);

                lObjectResourceSpec.mBillboardExSpec = lBillboardExSpec;

                break;
            }

            // Example: with four descs the ratio reads 0.25, 0.5, 0.75 and 1 after each one.
            mLoadingRatio = (float)(i + 1) / lObjectResourceDescCount;
        }

        mIsLoaded = true;
        mLoadingRatio = 1f;


        // The new name is what lets later instances' Start find this object, and DontDestroyOnLoad
        // keeps it and its specs through scene changes.
        name = "Loaded Resource";
        DontDestroyOnLoad(gameObject);
    }

    public void LoadBillboardLibs()
    {
        mBillboardLibs = new tk2dBillboardLib[paramBillboardLibPrefabs.Length];

        for(int i = 0; i < paramBillboardLibPrefabs.Length; i++)
        {
            // Load is called on each copy at once, so clip ids are resolved before any billboard
            // uses it; the copy's own Start then skips loading again.
            GameObject lGameObject = (GameObject)Instantiate(paramBillboardLibPrefabs[i].gameObject);

            mBillboardLibs[i] = lGameObject.GetComponent<tk2dBillboardLib>();

            mBillboardLibs[i].Load();
        }
    }

    /// <summary>
    /// Linear scan by mDesc.mName with exact string comparison. With duplicate names the first
    /// match wins, and an unknown name gives -1.
    /// </summary>
    public int FindResourceIndex(string pResourceName)
    {
        int lResourceCount = mObjectResourceSpecs.Length;

        for(int i = 0; i < lResourceCount; i++)
        {
            ObjectResourceSpec lObjectResourceSpec = mObjectResourceSpecs[i];
            
            if(lObjectResourceSpec.mDesc.mName == pResourceName) 
            {
                return i;
            }
        }

        return -1;
    }

	public GameObject InstantiateResource(int pResourceIndex)
	{
		// pResourceIndex must lie within aObjectResourceSpecs; the -1 that FindResourceIndex
		// returns for an unknown name falls outside it.
		ObjectResourceSpec lObjectResourceSpec = aObjectResourceSpecs[pResourceIndex];

		if(lObjectResourceSpec == null || lObjectResourceSpec.mPrefab == null)
		{
            Debug.LogError("can't instantiate resource[" + pResourceIndex + "]");
			return null;
		}

		// Uses the prefab's own position and rotation.
		GameObject lNewGameObject = (GameObject)Instantiate(lObjectResourceSpec.mPrefab);

        _InitResource(lNewGameObject, lObjectResourceSpec);

        return lNewGameObject;
	}

	public GameObject InstantiateResource(int pResourceIndex, Vector3 pPosition, Quaternion pRotation)
	{
        ObjectResourceSpec lObjectResourceSpec = aObjectResourceSpecs[pResourceIndex];

		if(lObjectResourceSpec == null || lObjectResourceSpec.mPrefab == null)
		{
            Debug.LogError("can't instantiate resource[" + pResourceIndex + "]");
			return null;
		}

        GameObject lNewGameObject = (GameObject)Instantiate(lObjectResourceSpec.mPrefab, pPosition, pRotation);

_InitResource(lNewGameObject, lObjectResourceSpec);

        return lNewGameObject;
	}

	/// <summary>
	/// Maps a category name by exact, case-sensitive match. Any other string logs the name with
	/// pSpecCode and returns ResourceCategory.None.
	/// </summary>
	private ResourceCategory _EnumResourceCategory(int pSpecCode, string pResourceCategoryString)
	{
		if(pResourceCategoryString == "Sprite")
		{
			return ResourceCategory.Sprite;
		}
		else if(pResourceCategoryString == "Model")
		{
			return ResourceCategory.Model;
		}
		else if(pResourceCategoryString == "Billboard")
		{
			return ResourceCategory.Billboard;
		}
		else if(pResourceCategoryString == "BillboardEx")
		{
			return ResourceCategory.BillboardEx;
		}
		else
		{
			Debug.LogError("invalid resource category string '" + pResourceCategoryString + "' at spec code(" + pSpecCode + ")");

			return ResourceCategory.None;
		}
	}

	/// <summary>
	/// Same pattern for movement names "Static", "Ground" and "Fly", with a logged error and
	/// ResourceMoving.None otherwise.
	/// </summary>
	private ResourceMoving _EnumResourceMoving(int pSpecCode, string pResourceMovingString)
	{
		if(pResourceMovingString == "Static")
		{
			return ResourceMoving.Static;
		}
		else if(pResourceMovingString == "Ground")
		{
			return ResourceMoving.Ground;
		}
		else if(pResourceMovingString == "Fly")
		{
			return ResourceMoving.Fly;
		}
		else
		{
			Debug.LogError("invalid resource moving string '" + pResourceMovingString + "' at spec code(" + pSpecCode + ")");

			return ResourceMoving.None;
		}
	}

    /// <summary>
    /// Gives the new object's script its spec according to category. If the expected script is
    /// missing, the object is returned without that link and no error is logged.
    /// </summary>
    private void _InitResource(GameObject pGameObject, ObjectResourceSpec pObjectResourceSpec)
    {
        switch(pObjectResourceSpec.mDesc.mCategory)
        {
        case ResourceCategory.Sprite:
            tk2dBillboardScript lTk2dBillboardScript = pGameObject.GetComponent<tk2dBillboardScript>();

            if(lTk2dBillboardScript != null)
            {
                lTk2dBillboardScript.aObjectResourceSpec = pObjectResourceSpec;

                // mBillboardLibId must index mBillboardLibs, so LoadBillboardLibs must have run,
                // which Start does.
                lTk2dBillboardScript.paramBillboardLib = mBillboardLibs[pObjectResourceSpec.mDesc.mBillboardLibId];
            }

            break;

        case ResourceCategory.Model:
            ModelScript lModelScript = pGameObject.GetComponent<ModelScript>();

            if(lModelScript != null)
            {
                lModelScript.aObjectResourceSpec = pObjectResourceSpec;

                lModelScript.aModelSpec = pObjectResourceSpec.mModelSpec;
            }

            break;

        case ResourceCategory.Billboard:
            BillboardScript lBillboardScript = pGameObject.GetComponent<BillboardScript>();
            
            if(lBillboardScript != null)
            {
                lBillboardScript.aObjectResourceSpec = pObjectResourceSpec;

                lBillboardScript.aBillboardSpec = pObjectResourceSpec.mBillboardSpec;

            }

            break;

        case ResourceCategory.BillboardEx:
            BillboardExScript lBillboardExScript = pGameObject.GetComponent<BillboardExScript>();
            
            if(lBillboardExScript != null)
            {
                lBillboardExScript.aObjectResourceSpec = pObjectResourceSpec;

                lBillboardExScript.aBillboardExSpec = pObjectResourceSpec.mBillboardExSpec;
            }

            break;
        }
    }
}
