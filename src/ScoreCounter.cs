/*
 * Shows the hero's floored x plus one as the score once it exceeds 10. GameOver stops further
 * updates and tints the text green.
 */
using UnityEngine;

public class ScoreCounter : MonoBehaviour {
	public GUIText guitext;
	public GameObject hero;
	bool isGameOver = false;
	// Use this for initialization
	void Start () {
		guitext.text = "Score: "+0;
	}
	
	// Update is called once per frame
	void Update () {
		// Until x reaches 10 the text stays "Score: 0".
		if(Mathf.FloorToInt(hero.transform.position.x)+1>10 && !isGameOver){
			guitext.text = "Score: "+(Mathf.FloorToInt(hero.transform.position.x)+1).ToString();
		}
		
	}
	
	public void GameOver(){
		isGameOver = true;
		guitext.material.SetColor("_Color", new Color(0, 0.75f, 0));
	}
}
