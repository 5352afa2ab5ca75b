using UnityEngine;

public class TitleGUIScript : GUIScript
{
    public TitleControlScript paramTitleControlScript;

    // Start is called just before any of the Update methods is called the first time.
    private void Start()
    {
        if (paramTitleControlScript == null)
        {
            Debug.LogError("paramTitleControlScript is null");
        }

        AdjustFrameSize();

        OnStart();
    }

    // Update is called once per frame
    private void Update()
    {
        AdjustFrameSize();

        // Object names must match the strings below exactly, prefix included.
        GameObject lObject = CheckGUIObjectSelection(); // GUI Objectの選択チェック
        if (lObject != null)
        {
            if (lObject.name == "2: Play")
            {
                paramTitleControlScript.GoToStageSelect();
            }
            else if (lObject.name == "3: Config")
            {
            }
            else if (lObject.name == "4: Exit")
            {
                Application.Quit();
            }
            else
            {
                // Any other selected object is only logged.
                Debug.LogError("invalid GUI Object(" + lObject.name + ")");
            }
        }
    }
}
