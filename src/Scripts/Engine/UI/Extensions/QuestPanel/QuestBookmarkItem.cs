/*
 * Each call to UpdateBookmarkState shows either the active or the inactive tab object to match the
 * Toggle's current state.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestBookmarkItem : MonoBehaviour
{
    [SerializeField]
    private GameObject _activeTab;

    [SerializeField]
    private GameObject _notActiveTab;

    public Toggle Toggle;

    public void UpdateBookmarkState()
    {
        _activeTab.SetActive(Toggle.isOn);
        _notActiveTab.SetActive(!Toggle.isOn);
    }
}
