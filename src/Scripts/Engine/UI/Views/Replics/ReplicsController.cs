/*
 * Shows a character's speech bubble with text, driven directly or by ShowReplicSignal, which Awake
 * subscribes to. Sprite and mouth anchor come from a list keyed by character and expression.
 * Placement comes from a list keyed by position. The container is moved under the position anchor
 * and the bubble under the mouth transform. The text and bubble corner are then set to one of
 * three fixed layouts. HideReplic clears the text and turns off the container and darkness.
 */
using Assets.LanraRa.UI.Core.Views;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ReplicsController : UIPanelView
{
    [SerializeField]
    private GameObject                                   _darkness;
    [SerializeField]
    private Transform                                    _transformContainer;
    [SerializeField]
    private Image                                        _imageCharacter;
    [SerializeField]
    private RectTransform                                _transformImageCharacter;
    [SerializeField]
    private Transform                                    _transformBubble;
    [SerializeField]
    private Transform                                    _transformBubbleCorner;
    [SerializeField]
    private Transform                                    _transformTextContainer;
    [SerializeField]
    private Transform                                    _transformText;
    [SerializeField]
    private TextMeshProUGUI                              _text;
    [SerializeField]
    private List<ReplicAnchor>                           _replicAnchors;
    [SerializeField]
    private List<CharacterExpressionSpriteMouthPosition> _characterExpressionsSpritesMouthPositions;

    /// <summary>
    /// Mirrors the bubble corner vertically for the up positions.
    /// </summary>
    private static readonly Vector3 OneInverseY            = new Vector3(1, -1, 1);
    /// <summary>
    /// Each pair gives text and corner offsets for one layout: default, somewhat raised, and fully
    /// up.
    /// </summary>
    private static readonly Vector3 TextContainerDeafult   = new Vector3(270, -390, 0);
    private static readonly Vector3 BubbleCornerDeafult    = new Vector3(204, -165, 0);
    private static readonly Vector3 TextContainerSomeUp    = new Vector3(270, -220, 0);
    private static readonly Vector3 BubbleCornerSomeUp     = new Vector3(204, -30, 0);
    private static readonly Vector3 TextContainerUp        = new Vector3(200, 40, 0);
    private static readonly Vector3 BubbleCornerUp         = new Vector3(134, 30, 0);
    [Inject] public ShowReplicSignal     jShowReplic { get; set; }

    public void HideReplic()
    {
        _darkness.SetActive(false);
        _text.text = string.Empty;
        _transformContainer.gameObject.SetActive(false);
        Hide();
    }

    /// <summary>
    /// Both inspector lists must contain an entry for the requested character, expression and
    /// position. The Hide expression hides the image but still uses that entry's mouth transform
    /// for the bubble. Up positions take precedence over some-up positions when choosing offsets.
    /// </summary>
    public void SaySomeText(ReplicCharacter characterToShow, string text, ReplicPosition replicPosition = ReplicPosition.Left, CharacterExpression characterExpression = CharacterExpression.LookAt, bool showDarkness = false)
    {
        Show();
        var characterExpressionSpriteMouthPosition = _characterExpressionsSpritesMouthPositions.Find(c => c.ReplicCharacter == characterToShow && c.CharacterExpression == characterExpression);
        var replicAnchor                           = _replicAnchors.Find(ra => ra.PositionType == replicPosition);
        var isUp                                   = replicPosition == ReplicPosition.LeftBubbleUp || replicPosition == ReplicPosition.RightBubbleUp;
        var isSomeUp                               = replicPosition == ReplicPosition.LeftSomeUp || replicPosition == ReplicPosition.RightSomeUp;
        _darkness.SetActive(showDarkness);
        _transformContainer.SetParent(replicAnchor.Anchor, false);
        _transformBubble.SetParent(characterExpressionSpriteMouthPosition.MouthPosition, false);
        _imageCharacter.gameObject.SetActive(characterExpression != CharacterExpression.Hide);
        _imageCharacter.sprite          = characterExpressionSpriteMouthPosition.Sprite;
        // Sizes the image to the sprite's own pixel rect.
        _transformImageCharacter.sizeDelta          = characterExpressionSpriteMouthPosition.Sprite.rect.size;
        _transformBubbleCorner.localScale = isUp ? OneInverseY : Vector3.one;
        _transformTextContainer.localPosition = isUp ? TextContainerUp : isSomeUp ? TextContainerSomeUp : TextContainerDeafult;
        _transformBubbleCorner.localPosition = isUp ? BubbleCornerUp : isSomeUp ? BubbleCornerSomeUp : BubbleCornerDeafult;

        _text.text                = text;
        // Copies the anchor's local scale onto the text transform.
        _transformText.localScale = replicAnchor.Anchor.localScale;
        _transformContainer.gameObject.SetActive(true);
    }

    /// <summary>
    /// Subscribes after the base setup, so signal dispatches reach ShowReplicHandler once the panel
    /// has awoken.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        jShowReplic.AddListener(ShowReplicHandler);
    }

    /// <summary>
    /// Unsupported sectors are ignored. Farm maps to Farmer, HeavyIndustry to FatMan and every
    /// other sector to Nerd. The default expression is used and no darkness is shown.
    /// </summary>
    private void ShowReplicHandler(BusinessSectorsTypes businessSectorType, string text, ReplicPosition replicPosition)
    {
        if (!businessSectorType.IsSupported())
        {
            return;
        }

        var character = businessSectorType == BusinessSectorsTypes.Farm ? ReplicCharacter.Farmer : businessSectorType == BusinessSectorsTypes.HeavyIndustry ? ReplicCharacter.FatMan : ReplicCharacter.Nerd;
        SaySomeText(character, text, replicPosition);
    }

    /// <summary>
    /// One inspector entry pairing a character and expression with its sprite and the transform the
    /// bubble attaches to.
    /// </summary>
    [System.Serializable]
    public struct CharacterExpressionSpriteMouthPosition
    {
        public ReplicCharacter  ReplicCharacter;
        public CharacterExpression CharacterExpression;
        public Sprite              Sprite;
        public Transform           MouthPosition;
    }

    /// <summary>
    /// One inspector entry giving the parent transform for a replic position.
    /// </summary>
    [System.Serializable]
    public struct ReplicAnchor
    {
        public ReplicPosition PositionType;
        public Transform      Anchor;
    }
}
