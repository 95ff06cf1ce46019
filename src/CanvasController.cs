using UnityEngine;

/// <summary>
/// Remembers where the car and other settings buttons start so Resume can put them back.
/// </summary>
public class CanvasController : MonoBehaviour
{
    /// <summary>
    /// The settings buttons
    /// </summary>
    public Transform[] settingsButtons;

    /// <summary>
    /// The buttons' start positions
    /// </summary>
    private Vector3[] defaultPositions;

    void Awake()
    {
        defaultPositions = new Vector3[settingsButtons.Length];
        for (int i = 0; i < settingsButtons.Length; i++)
        {
            defaultPositions[i] = settingsButtons[i].position;
        }
    }

    /// <summary>
    /// Puts the settings buttons back at their start positions
    /// </summary>
    public void ResetToDefault()
    {
        for (int i = 0; i < settingsButtons.Length; i++)
        {
            settingsButtons[i].position = defaultPositions[i];
        }
    }
}
