using PlayerIOClient;
using UnityEngine;
using UnityEngine.UI;

//The chat window: history of the table's messages and the send button.
public class ChatManager : MonoBehaviour
{
	public static ChatManager instance;

	[SerializeField]
	private Text txtChatHistory;
	[SerializeField]
	private InputField chatInput;

	void Awake()
	{
		instance = this;
	}

	//chat is "selfNick:senderNick:message"
	public void FeedTextToChatHistory(string chat)
	{
		// The limit of 3 keeps colons inside the message, so "me:bob:hi: there" gives the text
		// "hi: there".
		string[] parts = chat.Split(new char[] { ':' }, 3);
		string sender = parts[1] == parts[0] ? "You" : parts[1];
		string line = sender + ": " + parts[2];

		if (string.IsNullOrEmpty(txtChatHistory.text))
			txtChatHistory.text = line;
		else
			txtChatHistory.text += "\n" + line;
	}

	public void BtnSend()
	{
		if (string.IsNullOrEmpty(chatInput.text))
			return;

		// Uses Game's connection whenever a Game instance exists, otherwise Tournament's.
		Connection connection = Game._instance != null ? Game.gameConnection : Tournament.gameConnection;
		connection.Send("Chat", chatInput.text);
		chatInput.text = string.Empty;
	}
}
