/*
 * Runs a three-step tutorial: StartTutorial enables three animators and starts the first, then
 * each left click in Update sends the current animator its ok trigger and the next its advance
 * trigger, until the third click closes the window after half a second.
 */
using UnityEngine;

public class TutorialAnim : MonoBehaviour {

[SerializeField] Animator firstAnim;
[SerializeField] Animator secondAnim;
[SerializeField] Animator thirdAnim;
[SerializeField] string nextAnimTrigger;
[SerializeField] string okAnimTrigger;
[SerializeField] Window tutorialWindow;

int nextAnimId;
int okTriggerId;
/// <summary>
/// Step index from 0 to 2; once it reaches 3, further clicks do nothing until Reset sets it back to
/// 0.
/// </summary>
int currentAnim = 0;

void Start(){
	nextAnimId = Animator.StringToHash(nextAnimTrigger);
	okTriggerId = Animator.StringToHash(okAnimTrigger);
}

public void StartTutorial(){

	firstAnim.enabled = true;
	secondAnim.enabled = true;
	thirdAnim.enabled = true;
	firstAnim.SetTrigger(nextAnimTrigger);
}

void Update(){
	if (Input.GetMouseButtonDown(0)){
		if (currentAnim == 0){
			firstAnim.SetTrigger(okTriggerId);
			currentAnim ++;
			secondAnim.SetTrigger(nextAnimId);
		} else
		if (currentAnim == 1){
			secondAnim.SetTrigger(okTriggerId);
			currentAnim ++;
			thirdAnim.SetTrigger(nextAnimId);
		} else
		if (currentAnim == 2){
			thirdAnim.SetTrigger(okTriggerId);
			currentAnim ++;
			tutorialWindow.CloseDelayed(0.5f);
		}

	}
}

public void Reset(){
	currentAnim = 0;
	firstAnim.enabled = false;
	secondAnim.enabled = false;
	thirdAnim.enabled = false;
}

}
