/*
 * Loads saved data, then either blocks an invalid copy or waits for the Android main expansion
 * file before loading scene 1. An invalid copy shows alphaVersionInvalid, deletes the main
 * expansion file if it exists, and stops. If the main path already resolves, scene 1 loads at
 * once. Otherwise the download is requested, and CheckForMainPath polls until the file appears,
 * opens it, and then loads scene 1.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class OBBPreloader : MonoBehaviour
{
    public bool downloadStarted = false;
    public string expPath;
    public GameObject alphaVersionInvalid;
    private float previousTimeScale;
    
    void Start()
    {
        // Saved data is loaded before validGameCopy is read.
        SaveLoad.Load();

        expPath = GooglePlayDownloader.GetExpansionFilePath();
        if (expPath == null)
        {
            Debug.Log("OBB loading failed. External storage is not available!");
        }
        string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);

        if (!LevelCounter.validGameCopy)
        {
            this.alphaVersionInvalid.SetActive(true);
            if (mainPath != null)
            {
                if (File.Exists(mainPath))
                {
                    File.Delete(mainPath);
                }
            }
            return;
        }
        if (mainPath != null) 
        {
            Application.LoadLevel(1);
        }

        if (mainPath == null)
        {
            GooglePlayDownloader.FetchOBB();
            StartCoroutine(CheckForMainPath());
        }
    }
    
    public void QuitGame()
    {
        Application.Quit();
    }
    
    protected IEnumerator CheckForMainPath()
    {
        // WaitForSeconds uses scaled time, so timeScale is forced to 1 while polling and restored
        // afterwards.
        previousTimeScale = Time.timeScale;
        Time.timeScale = 1;
        string mainpath;
        do
        {
            yield return new WaitForSeconds(0.5f);
            mainpath = GooglePlayDownloader.GetMainOBBPath(expPath);
        }
        while (mainpath == null);
        Time.timeScale = previousTimeScale;
        if (!downloadStarted)
        {
            downloadStarted = true;
            string newUrl = "file://" + mainpath;
            WWW www = WWW.LoadFromCacheOrDownload(newUrl, 0);
            yield return www;
            if (www.error == null)
            {
                Application.LoadLevel(1);
            }
        }
        else
        {
            Application.LoadLevel(1);
        }
    }
}
