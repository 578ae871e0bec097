using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

#if UNITY_5_3_OR_NEWER
using UnityEngine.SceneManagement;
#endif

[RequireComponent(typeof(Button))]
public class LeaderboardButton : MonoBehaviour
{
    public LeaderboardsHelper.Mode mode;

    public RectTransform postionContainer;

    public Text positionText;

    private Button btn;

    void OnEnable()
    {
        if (!btn)
            btn = GetComponent<Button>();

        btn.onClick.AddListener(OnClick);

        LoadAndSetPosition();
    }

    void OnDisable()
    {
        if (!btn)
            btn = GetComponent<Button>();

        btn.onClick.RemoveListener(OnClick);
    }

    public void OnClick()
    {
        LeaderboardsHelper.ShowLeaderboard(mode);
    }

    private void LoadAndSetPosition()
    {
        if (positionText && postionContainer)
            GameObjectHelper.Activate(postionContainer, false);
    }
}
