/*
 * Loads one of three genre scenes when a button calls selectEH, selectTP or selectBR. While
 * isranking is true, each call loads that genre's ranking scene instead of the play scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Select_Group_Manager : MonoBehaviour {

    public static Select_Group_Manager instance;
    public bool isranking;

    void Awake() {
        instance = this;
		
    }

	public void selectEH(){
		if (isranking == true)
			SceneManager.LoadScene ("Ranking ELECTRO HOUSE");
		else
			SceneManager.LoadScene ("ELECTRO HOUSE");
	}

	public void selectTP(){
		if (isranking == true)
			SceneManager.LoadScene ("Ranking ELECTRO Trap");
		else
			SceneManager.LoadScene ("ELECTRO Trap");
	}

	public void selectBR(){
		if (isranking == true)
			SceneManager.LoadScene ("Ranking BigRoom");
		else
			SceneManager.LoadScene ("BigRoom");
	}


}
