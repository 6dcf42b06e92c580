using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TouxiangManager : MonoBehaviour
{
    private static TouxiangManager instance;
    public static TouxiangManager Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }
    public Sprite[] levelSprites;
    public void Init() { }
    public void OpenTouxiang() { }
    public void UnlockTouxiang(int type, int index) { }
    public void UnlockLevelTouxiang(int index) { }
    public Sprite GetTouxiangSprite(string name) { return null; }
}
