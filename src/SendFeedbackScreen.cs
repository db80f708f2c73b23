/*
 * Feedback form. Send marks the game as never to be rated, sends the text and email, shows a
 * thank-you box and closes without waiting for the server. The send button is enabled only while
 * the feedback is longer than three characters.
 */
using DarkTonic.MasterAudio;
using MessagePack;
using LordaraLib.Localization;
using LordaraLib.ServerClientUtils;
using static LordaraLib.SharedLogicClient.SharedLogicCommand;
using LordaraLib.UI;
using S;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class SendFeedbackScreen : MonoBehaviour
{
	[Dependency]
	private Gui _gui;
	
	[Dependency]
	private LocalizationData _localization;
	
	[Dependency]
	private RequestQueue _requestQueue;
	
	[SerializeField]
	private TMP_InputField _email;
	
	[SerializeField]
	private TMP_InputField _feedback;
	
	[SerializeField]
	private Button _sendButton;
	private void Awake()
	{
		ContainerHolder.Container.BuildUp(this);
		
		// Sets the button state from any text already in the field, before the user types.
		OnFeedbackChanged(_feedback.text);
	}

	public void NeverRate()
	{
		RateGameModule.NeverRateGame();
		
		Close();
	}

	public void Close()
	{
		_gui.Close(gameObject);
	}
	
	public void Send()
    {
	    RateGameModule.NeverRateGame();
	    
        // The callback is empty, so the reply is ignored and the thank-you box appears whatever
        // the server returns.
        _requestQueue.SendRequest("Feedback", new Request{SendFeedback = new SendFeedback
		{
			caption = "Feedback",
			description = _feedback.text,
			email = _email.text,
		}}, (response, collection) =>{});

	    var messageBoxDef = new GenericMessageBoxDef();
	    messageBoxDef.Caption = _localization.Get("Message");
	    messageBoxDef.Description = _localization.Get("ThanksForFeedback");
	    messageBoxDef.ButtonALabel = _localization.Get("SystemOK");
	    messageBoxDef.ButtonAAction = () => { };
	    messageBoxDef.AutoHide = true;
		
		GenericMessageBoxScreen.Show(messageBoxDef);

        Close();
    }
    
    public void OnFeedbackChanged(string text)
    {
	    // Needs at least four characters: "abc" leaves the button disabled, "abcd" enables it.
	    _sendButton.interactable = text.Length > 3;
    }
    
    public void OnMailChanged(string text)
    {
    }
}
