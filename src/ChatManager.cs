using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ChatManager : MonoBehaviour
{
    private static ChatManager instance;
    public static ChatManager Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }
    public string chatType;
    public void Init() { }
    public void StartGame() { }
    public void StartGame_Restart(int level) { }
    public void StartGame_Friends(string name) { }
    public void StartGameValentine() { }
    public void StartGameGoddess() { }
    public void StartGameFool() { }
    public void ClearChat() { }
    public void ReInit() { }
}
