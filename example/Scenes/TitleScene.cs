/*
 * Builds the title scene in code. A TitleManager on the main camera receives two background
 * sprites, three buttons set 1.8 units apart along y = -3.4, and the dialog camera. It also
 * receives a review dialog and a one-button dialog, both shown on that dialog camera; each part is
 * passed through Wire under its field-name string.
 */
using UnityEngine;
using static SceneKit;

//--------------------------------------------------------------------
//!	@brief Scene "Title": TitleManager on Camera_Main, the backs, the three link buttons at the
//!	bottom and the review / new-story dialogs
//--------------------------------------------------------------------
public static class TitleScene
{
	public static void Build()
	{
		Camera mainCamera = Cam("Camera_Main", MAIN_VIEW, 0f);
		Camera dialogCamera = Cam("Camera_Dialog", DIALOG_VIEW, 10f);

		TitleManager manager = mainCamera.gameObject.AddComponent<TitleManager>();
		Wire(manager, "whiteBack", Sprite("WhiteBack", null));
		Wire(manager, "titleBack", Sprite("TitleBack", null));
		Wire(manager, "buttonLica", Button("ButtonLica", null, -1.8f, -3.4f));
		Wire(manager, "buttonReview", Button("ButtonReview", null, 0f, -3.4f));
		Wire(manager, "buttonFollow", Button("ButtonFollow", null, 1.8f, -3.4f));
		Wire(manager, "dialogCamera", dialogCamera);
		Wire(manager, "dialogReview", Review("DialogReview", dialogCamera));
		Wire(manager, "dialogNextStroy", OneButton("DialogNextStory", dialogCamera));
	}
}
