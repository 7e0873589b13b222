using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuScript : MonoBehaviour
{
    AsyncOperation nextScene;
    bool nextScenePressed;
    Text loadText;
    float fakeLoadNumber;
    // Start is called before the first frame update
    void Start()
    {
        loadText = GameObject.Find("LoadText").GetComponent<Text>();
    }

	IEnumerator AsyncLoadNext()
	{
        yield return null;
        if(nextScene==null)
        {
            nextScene = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex + 1);
            nextScene.allowSceneActivation = true;
        }
        while (!nextScene.isDone)
		{
			//This value would be passed off to for example, a slider that shows the percentage of the level being loaded
			if(loadText!=null) loadText.text = "Loading... " + (nextScene.progress*99).ToString()+ "%";
			yield return null;
		}
        nextScene.allowSceneActivation = true;
        if(loadText!=null) loadText.text = "Loading... 100%";
        /*Very Important -- if async function hasn't finished by the 100% mark, we need to  Activate the loaded scene at 100% 
        * manually to go to the next scene and quit the running AsyncLoad function!**/
	}

    public void PlayGame()
    {
        nextScenePressed = true;

        StartCoroutine(AsyncLoadNext());
        if (nextScene != null && nextScene.isDone) 
        {
            nextScene.allowSceneActivation = true;
            print("Hello" + nextScene);
        }

    }

    public void QuitGame()
    {
        Debug.Log("Quit");
        Application.Quit();
    }
}
