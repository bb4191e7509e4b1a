using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using System.Collections.Generic;

/// <summary>
/// OBB downloader. On start it loads the game scene. It holds the UI references used to
/// display download information.
/// </summary>
public class OBBDownloader : MonoBehaviour {
	public Text InfoTitle;
	public Text InfoText;
	public GameObject InfoPanel;
	public GameObject DownloadButton;
	public GameObject SplashImage;

	public string StorageUnavailableTitle;
	public string StorageUnavailableText;
	public string FileUnavailableTitle;
	public string FileUnavailableText;

	void Start() {

		// Start goes straight to loading the Game scene, which must be in the build settings.
		StartCoroutine(LoadMainMenuScene());
		
		return;

	}
	
	public void OnDownloadPressed(){
		// Only hides the info panel.
		InfoPanel.SetActive (false);
	}

	IEnumerator LoadMainMenuScene(){
		Application.LoadLevel("Game");
		// The load has already been requested; the yield just ends the coroutine one frame later.
		yield return new WaitForEndOfFrame();


	}

}
