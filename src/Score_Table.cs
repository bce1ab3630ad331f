/*
 * Fills three five-line text columns with fifteen score entries, alternating between the
 * single-player and multiplayer scoreboards on each UpdateScores call. singlePlayer flips after
 * each fill, so the first call shows campaign scores, the next multiplayer ones, and so on. Each
 * fill swaps the header sprite and turns every image object off and on again, which reruns its
 * OnDisable and OnEnable. Disabling the table hides the images but does not reset singlePlayer, so
 * the alternation continues across disables.
 */
using UnityEngine;
using UnityEngine.UI;

public class Score_Table : MonoBehaviour {

    [SerializeField] private Text scores1to5;
    [SerializeField] private Text scores6to10;
    [SerializeField] private Text scores11to15;
    [SerializeField] private GameObject[] images;
    [SerializeField] private Image image;

    [SerializeField] private Sprite campaignSprite;
    [SerializeField] private Sprite multiSprite;

    bool singlePlayer = true;

    public void UpdateScores()
    {
        if (singlePlayer)
        {
            SinglePlayerScore();
        }
        else
        {
            MultiPlayerScore();
        }
    }

    void SinglePlayerScore()
    {
        image.sprite = campaignSprite;

        // Toggling off then on restarts each image object even when it is already active.
        for (int i = 0; i < images.Length; i++)
        {
            images[i].SetActive(false);
            images[i].SetActive(true);
        }

        // The scoreboard needs at least 15 entries; a shorter array throws here.
        string[] sPString = PhotonNetworkManager.photonNetworkManager.scoreBoardSinglePlayer;

        scores1to5.text = sPString[0] + "\n" +
                          sPString[1] + "\n" + 
                          sPString[2] + "\n" +  
                          sPString[3] + "\n" +  
                          sPString[4]; 

        scores6to10.text = sPString[5] + "\n" +  
                           sPString[6] + "\n" +  
                           sPString[7] + "\n" +  
                           sPString[8] + "\n" +  
                           sPString[9]; 

        scores11to15.text = sPString[10] + "\n" +  
                            sPString[11] + "\n" +  
                            sPString[12] + "\n" +  
                            sPString[13] + "\n" +  
                            sPString[14]; 

        // Flipping the flag makes the next UpdateScores show the multiplayer table.
        singlePlayer = false;
    }

    void MultiPlayerScore()
    {
        image.sprite = multiSprite;

        for (int i = 0; i < images.Length; i++)
        {
            images[i].SetActive(false);
            images[i].SetActive(true);
        }

        string[] mpString = PhotonNetworkManager.photonNetworkManager.scoreBoardMultiPlayer;

        scores1to5.text = mpString[0] + "\n" +
                              mpString[1] + "\n" +
                              mpString[2] + "\n" +
                              mpString[3] + "\n" +
                              mpString[4];

        scores6to10.text = mpString[5] + "\n" +
                           mpString[6] + "\n" +
                           mpString[7] + "\n" +
                           mpString[8] + "\n" +
                           mpString[9];

        scores11to15.text = mpString[10] + "\n" +
                            mpString[11] + "\n" +
                            mpString[12] + "\n" +
                            mpString[13] + "\n" +
                            mpString[14];

        // Flipping back makes the next UpdateScores show the single-player table.
        singlePlayer = true;
    }

    void OnDisable()
    {
        // Cancels any pending delayed calls to either fill method by name, then hides all images.
        CancelInvoke("SinglePlayerScore");
        CancelInvoke("MultiPlayerScore");

        for (int i = 0; i < images.Length; i++)
        {
            images[i].SetActive(false);
        }
    }
}
