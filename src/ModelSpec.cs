/*
 * Builds the model data for one resource. It takes the model object named by the prefab's
 * ModelScript, turns it half a turn about the vertical axis, and reads the resource's animation
 * XML into one ModelAnimation per NodeAction element. ObjectResourceScript creates one ModelSpec
 * for each Model resource, and spawned objects' ModelScript receives it.
 */
using System.Xml;
using UnityEngine;

public class ModelSpec
{
    private GameObject mModelObject;

    private ModelScript mModelScript;

    private ModelAnimation[] mModelAnimations;

    public GameObject modelObject
    {
        get
        {
            return mModelObject;
        }
    }

    public ModelScript modelObjectScript
    {
        get
        {
            return mModelScript;
        }
    }

    public ModelAnimation[] modelAnimations
    {
        get
        {
            return mModelAnimations;
        }
    }

	public void Load(ObjectResourceDesc pObjectResourceDesc, GameObject pPrefab)
	{
		// first, load model object
		mModelScript = pPrefab.GetComponent<ModelScript>();

		if(mModelScript != null)
		{
			mModelObject = mModelScript.paramModelObject;
		}

		if(mModelObject != null)
		{
			// Each Load call adds 180 degrees to the model's yaw, so a yaw of 30 becomes 210. A
			// second Load on the same prefab would add another 180.
			Vector3 lRotationEuler = mModelObject.transform.rotation.eulerAngles;

			lRotationEuler.y += 180f;

			mModelObject.transform.rotation = Quaternion.Euler(lRotationEuler);
		}

		// second, load animation xml
		XmlDocument lXmlDocument = new XmlDocument();

		TextAsset lXmlTextAsset = (TextAsset)Resources.Load(pObjectResourceDesc.mXmlPath, typeof(TextAsset));

		if(lXmlTextAsset != null)
		{
            lXmlDocument.LoadXml(lXmlTextAsset.text);

			// The "//" path matches NodeAction elements at any depth, in document order, and that
			// order fixes the order of mModelAnimations.
			XmlNodeList lActionList = lXmlDocument.DocumentElement.SelectNodes("//NodeAction");

			if(lActionList.Count == 0)
			{
				Debug.LogError("there is no action node in '" + pObjectResourceDesc.mXmlPath + "'");
			}

			mModelAnimations = new ModelAnimation[lActionList.Count];
			
			// Without a model object the array keeps its length, but every entry stays null.
			if(mModelObject != null)
			{
				for(int i = 0; i < lActionList.Count; i++)
				{
					XmlElement lXmlElement = (XmlElement)lActionList[i];
					
					mModelAnimations[i] = new ModelAnimation();
                    mModelAnimations[i].Load(pObjectResourceDesc.mName, lXmlElement, mModelObject.animation);
				}
			}
		}
        else
        {
			// A missing XML asset gives an empty array, not null.
			mModelAnimations = new ModelAnimation[0];
        }
	}
}
