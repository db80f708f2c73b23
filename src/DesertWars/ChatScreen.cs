/*
 * Chat window that waits for the chat client to be ready, then initializes it with the player name
 * and server address, subscribes to connection and message events, and connects to the configured
 * channel. Each connection change recolors a status image, toggles the send button and, while the
 * object is active, reconnects. Received lines are appended to one text field capped near 32767
 * characters, and OnDestroy removes every handler and disconnects.
 */
using LordaraLib;
using LordaraLib.ChatClient;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityDI;
using LordaraLib.ServerClientUtils;

namespace DesertWars
{
    public class ChatScreen : MonoBehaviour
    {
        [Dependency] private RequestQueue _requestQueue;
        [Dependency] private ChatClientUnity _chat;
        [Dependency] private DesertWarsConfig _config;
        [Dependency] private PlayerIdentity _playerIdentity;

        [SerializeField]
        private UnityEngine.UI.Image _connectionStatusImage;
        [SerializeField]
        private UnityEngine.UI.Button _sendMessageButton;
        [SerializeField]
        private UnityEngine.UI.InputField _inputField;
        [SerializeField]
        private UnityEngine.UI.Text _messagesText;
        [SerializeField]
        private UnityEngine.UI.ScrollRect _scroll;

        /// <summary>
        /// Upper bound for the message log length; once it is reached, the oldest characters are
        /// dropped.
        /// </summary>
        int _maxLength = 32767;

        private bool _firstTimeInited = false;

        static string[] _randomColors = new string[] { "blue", "brown", "cyan", "lime", "orange", "teal", "yellow" };

        /// <summary>
        /// Static and created on the first send, so one callback is shared by every ChatScreen.
        /// </summary>
        private static Action<bool> _onSendResult;
        void Start()
        {
            ContainerHolder.Container.BuildUp(this);

            InitChatClient();

            _sendMessageButton.onClick.AddListener(SendMessage);
        }

        void OnEnable() {
            // On the first enable, Start has not run and _chat is not injected yet; the flag
            // short-circuits before _chat is read. Later enables reconnect only if initialization
            // finished.
            if (_firstTimeInited && _chat.State != ChatClientLidgren.STATE.CONNECTED) {
                Connect();
            }
        }

        void SendMessage()
        {
			if (!string.IsNullOrEmpty(_inputField.text))
			{
				_chat.SendChatMessage(_inputField.text, _onSendResult ?? (_onSendResult = (bool s) =>
                {
                    Debug.Log("Res for send is " + s);
                }));

				_inputField.text = string.Empty;
			}
		}

        void LateInit()
        {
            // Unsubscribes first, so the retry runs once per OnInit.
            _chat.OnInit -= LateInit;
            InitChatClient();
        }

        void InitChatClient()
        {
            // If the client is not ready, the rest is deferred to LateInit, and _firstTimeInited
            // stays false meanwhile.
            if (!_chat.Inited)
            {
                _chat.OnInit += LateInit;
                return;
            }

            _chat.Init(_playerIdentity.PlayerName, _config.ChatIp, _config.ChatPort);

            _chat.OnConnected += OnChangeConnection;
            _chat.OnDisconnected += OnChangeConnection;
            _chat.OnReceiveMessage += OnReceiveMessage;

            Connect();
            _firstTimeInited = true;
        }

        void OnChangeConnection()
        {
            if (_chat.State == ChatClientLidgren.STATE.CONNECTED) {
                _sendMessageButton.enabled = true;
                _connectionStatusImage.color = Color.green;
            } else {
                if(gameObject.activeSelf) {
                    Connect();
                }

                _sendMessageButton.enabled = false;
                _connectionStatusImage.color = Color.red;
            }
        }

        void Connect() {
            _chat.Connect(_config.ChatChannelName, _requestQueue.PlayerId);
        }

        void OnReceiveMessage(string from, string msg)
        {
            string processedMsg = string.Format(" {0} {1}: {2}", Environment.NewLine, from, msg);
            var potentialLength = processedMsg.Length + _messagesText.text.Length;
            var log = _messagesText.text + processedMsg;
            // Drops as many leading characters as the new line adds. With 32760 existing and a
            // 10-character line, 32770 ≥ 32767, so the first 10 go and 32760 remain.
            if (potentialLength >= _maxLength) log = log.Substring(processedMsg.Length);

            _messagesText.text = log;


            // Auto-scrolling to the newest line is skipped while any touch is active.
            if (Input.touchCount == 0) {
                Invoke("MoveScrollDown", 0.1f);
            }
        }

        void MoveScrollDown() {
            _scroll.verticalNormalizedPosition = 0f;
        }

        void OnDestroy()
        {
            _chat.OnInit -= LateInit;
            _chat.OnConnected -= OnChangeConnection;
            _chat.OnDisconnected -= OnChangeConnection;
            _chat.OnReceiveMessage -= OnReceiveMessage;
            _chat.Disconnect();
        }
    }
}
