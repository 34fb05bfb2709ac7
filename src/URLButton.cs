/*
 * Opens store pages from UI buttons: a publisher search for a name picked from the app identifier,
 * and the details page for this app.
 */
using System.Linq;
using UnityEngine;

public class URLButton : MonoBehaviour
{
    private string bundle;
    private string companyName;

    void Awake()
    {
        bundle = Application.identifier;
        SetCompanyName();
    }

    void SetCompanyName()
    {
        // Matches on the first two dot-separated parts of the identifier, so com.example.game is
        // matched as com.example. A prefix with no case leaves companyName null.
        switch (string.Join(".", bundle.Split('.').Take(2)))
        {
            case "com.evrotro":
                companyName = "Northwind+Apps";
                break;
            case "com.sellatia":
                companyName = "Riverbend+Apps";
                break;
            case "com.zalteza":
                companyName = "Pinecrest+Apps";
                break;
            case "com.renvezo":
                companyName = "Lakeside+Apps";
                break;
            case "com.bridavan":
                companyName = "Hilltop+Apps";
                break;
            case "com.rallerio":
                companyName = "Brightfield+Apps";
                break;
        }
    }

    public void FreeGamesBtn()       //put this function on a button to open the url on button press
    {
        // Works the name out again before each use, then opens the store's publisher search with
        // it. The log runs only in debug builds.
        SetCompanyName();
        if (Debug.isDebugBuild)
            Debug.Log(companyName);
        Application.OpenURL("market://search?q=pub:" + companyName);
    }

    public void RateUs()
    {
        if (Debug.isDebugBuild)
            Debug.Log(bundle);
        // Opens this app's store details page by its identifier.
        Application.OpenURL("market://details?id=" + bundle);
    }
}
