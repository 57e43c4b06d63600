using UnityEngine;
using UnityEngine.UI;

public class FirstScreen : UIScreen
{

    public Button playButton;

    // Start is called before the first frame update
    void Start()
    {
        playButton.onClick.AddListener(Handle_PlayButtonClick);
    }

    private void Handle_PlayButtonClick() 
    {
        TutorialScreen.from = 1;
        UIScreenController.Instance.OpenTutorial();
    }
}
