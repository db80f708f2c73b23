/*
 * Validates a new player name from the input field and shows the first failing rule in the status
 * line. On success it sends the name through the shared-logic command and closes.
 */
using LordaraLib.SharedLogic;
using LordaraLib.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
    public class ChangeNameScreen : MonoBehaviour
    {
        [Dependency]
        private Gui _gui;

        [SerializeField]
        private InputField _inputField;

        [SerializeField]
        private Text _statusLine;

        private void Start()
        {
            ContainerHolder.Container.BuildUp(this);
        }

        public void TrySetNewName()
        {
            if(string.IsNullOrEmpty(_inputField.text)) {
                _statusLine.text = "Error: empty name";
                return;
            }

            // Accepted lengths are 5 to 12 characters inclusive: "Bob" (3) is too short, while
            // "Wanderer" (8) goes on to the bad-word check.
            if (_inputField.text.Length < 5)
            {
                _statusLine.text = "Name is too short, 5 symbols at least";
                return;
            }
            else if (_inputField.text.Length > 12)
            {
                _statusLine.text = "Your name is too long. You can use only 12 symbols";
                return;
            }
            else if (BadWordsFilter.IsBadWord(_inputField.text))
            {
                _statusLine.text = "You can't use this name. Pick another one.";
                return;
            }
            // Reached only after every check passes; each failure returns early and keeps the
            // screen open.
            LordaraLib.SharedLogicClient.SharedLogicCommand.PlayerIdentity.SetPlayerName(_inputField.text);
            Close();
        }

        public void Close()
        {
            _gui.Close(this.gameObject);
        }
    }

}
