using UnityEngine;
using UnityEngine.UI;

using LorvaTor;

using DG.Tweening;

public class ScrollHideOutOfScreen : MonoBehaviour {
	
	[Header("Layout")]
	public ScrollRect scroller;
	public Transform verticalLayoutGroup;
	
	//Position where it would be the top of the screen if it is not an scrollable list 
	private float yTop;
	//Position where it would be the bottom of the screen if it is not an scrollable list 
	private float yBot;
	
	public float minDistanceBeforeUpdate;

	//We won't need to call this 120 times a second
	[ReadOnly]
	public float basePosY;
	[ReadOnly]
	public float lastPosY;

	[ReadOnly]
	public RectTransform content;
	
	private void Awake(){
		if(!ErrorHandler()){
			enabled = false;
			return;
		}
		
		content = scroller.content;
		basePosY = content.position.y;
		
		//As it is initializes in the Awake() method
		// ... there is most likely no ScreenHeight
		if(Screen.height == 0){
			this.yTop = 868f;
		}else{
			yTop = Screen.height + 100;
		}

		yBot = -100f;
	}

	public void Update(){
		float posY = content.position.y;
		
		//no point in updating every frame..just every X pixels positionChange
		if(Mathf.Abs(posY - lastPosY) < minDistanceBeforeUpdate){
			return;
		}

		if(verticalLayoutGroup.childCount < 2){
			return;
		}

		//No need to update if the list has not been laid out yet
		if(verticalLayoutGroup.GetChild(0).position.y == verticalLayoutGroup.GetChild(1).position.y){
			return;
		}

		for(int i = 0; i < verticalLayoutGroup.childCount; i++){
			Transform child = verticalLayoutGroup.GetChild(i);
			float childPosY = child.position.y;

			if(childPosY < yTop && childPosY > yBot){
				//To make sure we are showing the contents, not the layoutGroup which is always showing
				//Layout 
				child.GetChild(0).gameObject.SetActive(true);
			}else{
				//To make sure we are showing the contents, not the layoutGroup which is always showing
				//Layout 
				child.GetChild(0).gameObject.SetActive(false);
			}
		}

		lastPosY = posY;
	}
	
	
	private bool ErrorHandler(){
		
		bool continueExecution = true;
		
		if(scroller == null){
			continueExecution = false;
			Debug.LogWarning("No scroller attached");
		}
		
		if(verticalLayoutGroup == null){
			continueExecution = false;
			Debug.LogWarning("No VerticalLayoutGroup attached");
		}
		
		return continueExecution;
	}
}
