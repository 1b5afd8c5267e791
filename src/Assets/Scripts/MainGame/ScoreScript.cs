using UnityEngine;
using UnityEngine.SceneManagement;

// transfers score from sword scirpt to endmenu
public class ScoreScript : MonoBehaviour
{
    public static int gameScore;

    private Scene scene;

    // on every level reload, create new score script since old one is attached to player at a bad position
    void Awake()
    {
        // Survives scene loads so the end menu can still read gameScore.
        DontDestroyOnLoad(this.gameObject);
    }

    // Start is called before the first frame update
    void Start()
    {
        scene = SceneManager.GetActiveScene();
    }

    // Update is called once per frame
    void Update()
    {
        // The scene is stored once in Start. The copy happens only while that stored scene is
        // MainGame.
        if (scene.name == "MainGame")
        {
            gameScore = SwordScript.swordScore;
        }
    }
}
