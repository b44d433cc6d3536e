/*
 * Animates a menu background made of a paper layer that slides sideways with a parallax factor and
 * coloured stain sprites (blobs) that drift across it. Awake sets a static instance, so other code
 * such as UIEventHelper.ChangeGameMode can call ChangeTheme. ChangeTheme picks target colours from
 * one of four Theme entries, and Update lerps the paper material and each blob toward them. Move
 * queues slides, and UpdatePosition plays them one after another. Blob data lives in four parallel
 * lists that must be added to and removed from at the same index.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIBackground : MonoBehaviour
{
    #region Variables

    #region External variables

    public Material paperImage;
    public Sprite[] possibleStains = new Sprite[1];
    public Theme menuTheme;
    public Theme mode1Theme, mode2Theme, mode3Theme;

    public float parallaxAmount = 1, blobSpeed = 1;

    #endregion

    #region Instance variables

    static UIBackground _instance;

    // Colors
    Color paperColor;
    // Blobs
    List<Transform> blobsRect = new List<Transform>();
    List<SpriteRenderer> blobsImages = new List<SpriteRenderer>();
    List<Vector3> blobsOffset = new List<Vector3>();
    List<Color> blobsColor = new List<Color>();
    // Position
    Transform paper, blobs;
    /// <summary>
    /// The paper's x wraps at this width while keeping its sign, so it stays between -512 and 512.
    /// </summary>
    float paperWidth = 512;
    /// <summary>
    /// currentPositionTime is -1 while no queued move has started; UpdatePosition then records the
    /// start time and the starting x.
    /// </summary>
    float initialPosition, currentPositionTime = -1;
    /// <summary>
    /// Three parallel queues with one entry per Move call: the direction in screen widths, the
    /// duration in seconds and the easing curve.
    /// </summary>
    List<float> targetPosition = new List<float>();
    List<float> targetPositionTime = new List<float>();
    List<AnimationCurve> targetPositionCurve = new List<AnimationCurve>();
    // Current theme
    int currentTheme;

    #endregion

    #endregion

    #region Initializers

    void Awake()
    {
        _instance = this;
        paper = transform.FindChild("PaperContainer");
        blobs = transform.FindChild("Blobs");
        // No blobs exist yet, so this only sets the target paper colour for the menu theme.
        ChangeTheme(0);
    }

    #endregion

    #region Updaters

    void Update()
    {
        if (targetPosition.Count > 0)
            UpdatePosition();
        UpdateBlobs();
    }

    // Adds, removes and moves blobs
    void UpdateBlobs()
    {
        // Keeps two blobs alive. The first is placed at its anchor plus the vertical offset, and
        // the second 3000 units behind along the anchor's x axis, so one is already on its way
        // while the other drifts out.
        while (blobsRect.Count < 2)
        {
            // blobsRect = Anchoring Rect (rotation, Z = ALWAYS 0)
            Transform newAnchor = (new GameObject("BlobAnchor")).transform;
            newAnchor.SetParent(blobs);
            newAnchor.localScale = Vector3.one;
            newAnchor.position = Vector3.zero;

            // blobsTransform = Blob (scale)
            Transform newBlob = (new GameObject("BlobImage")).transform;
            newBlob.SetParent(newAnchor);
            newBlob.localScale = Vector3.one * 2.2f;

            // Sprite Renderer
            SpriteRenderer newIcon = newBlob.gameObject.AddComponent<SpriteRenderer>();
            newIcon.sprite = possibleStains[Random.Range(0, possibleStains.Length)];

            // Randomize vertical position
            Vector3 offset = Vector3.up * (float)Random.Range(-4, 5) * 200;
            newBlob.localPosition = newAnchor.right * -3000 * blobsRect.Count + offset;
            newAnchor.eulerAngles = Vector3.forward * Random.Range(0f, 360f);
            newBlob.eulerAngles = Vector3.forward * Random.Range(0f, 360f);

            blobsRect.Add(newAnchor);
            blobsImages.Add(newIcon);
            blobsOffset.Add(offset);
            Color initialColor = Color.black;
            // A new blob takes a random stain colour from the current theme; a theme outside 0..3
            // leaves it black.
            if (currentTheme == 0)
                initialColor = menuTheme.stainColors[Random.Range(0, menuTheme.stainColors.Length)];
            else if (currentTheme == 1)
                initialColor = mode1Theme.stainColors[Random.Range(0, mode1Theme.stainColors.Length)];
            else if (currentTheme == 2)
                initialColor = mode2Theme.stainColors[Random.Range(0, mode2Theme.stainColors.Length)];
            else if (currentTheme == 3)
                initialColor = mode3Theme.stainColors[Random.Range(0, mode3Theme.stainColors.Length)];
            newIcon.color = initialColor;
            blobsColor.Add(initialColor);
        }

        for (int i = 0; i < blobsRect.Count; ++i)
        {
            // Move
            Transform icon = blobsRect[i].GetChild(0);
            // The blob moves along its anchor's randomly rotated x axis, so each blob drifts in
            // its own direction at blobSpeed units per second.
            icon.position += blobsRect[i].right * Time.deltaTime * blobSpeed;

            // Change color
            if (blobsImages[i].color != blobsColor[i])
                blobsImages[i].color = Color.Lerp(blobsImages[i].color, blobsColor[i], Time.deltaTime);

            // Check if icon is not visible by the player
            if (icon.localPosition.x > 0 && Vector2.Distance(blobsRect[i].position, icon.position) > 3100)
            {
                // Once a blob has passed its anchor and is more than 3100 units from it, it is
                // removed. blobsRect, blobsImages, blobsColor and blobsOffset are removed at the same
                // index, and i-- stops the loop from skipping the next entry.
                Destroy(blobsRect[i].gameObject);
                blobsRect.RemoveAt(i);
                blobsImages.RemoveAt(i);
                blobsColor.RemoveAt(i);
                blobsOffset.RemoveAt(i);
                i--;
            }
        }

        // Change paper color
        Color newPaperColor = Color.Lerp(paperImage.color, paperColor, Time.deltaTime);
        if (newPaperColor != paperImage.color)
            paperImage.color = newPaperColor;
    }

    // Updates theme related colors
    void ChangeThemeColor()
    {
        // Only the target colours change here, and UpdateBlobs then fades the drawn colours toward
        // them. A theme outside 0..3 leaves all targets unchanged.
        Color[] previousColors = blobsColor.ToArray();
        for (int i = 0; i < previousColors.Length; ++i)
        {
            if (currentTheme == 0)
                blobsColor[i] = menuTheme.stainColors[Random.Range(0, menuTheme.stainColors.Length)];
            else if (currentTheme == 1)
                blobsColor[i] = mode1Theme.stainColors[Random.Range(0, mode1Theme.stainColors.Length)];
            else if (currentTheme == 2)
                blobsColor[i] = mode2Theme.stainColors[Random.Range(0, mode2Theme.stainColors.Length)];
            else if (currentTheme == 3)
                blobsColor[i] = mode3Theme.stainColors[Random.Range(0, mode3Theme.stainColors.Length)];
        }
        if (currentTheme == 0)
            paperColor = menuTheme.paperColor;
        else if (currentTheme == 1)
            paperColor = mode1Theme.paperColor;
        else if (currentTheme == 2)
            paperColor = mode2Theme.paperColor;
        else if (currentTheme == 3)
            paperColor = mode3Theme.paperColor;
    }

    // Ease in/out move
    void UpdatePosition()
    {
        // On the first frame of a queued move, the start time and the paper's current x are
        // recorded, so each move starts from where the previous one ended.
        if (currentPositionTime == -1)
        {
            currentPositionTime = Time.time;
            initialPosition = paper.localPosition.x;
        }

        // For example, direction -1 on a 1080-pixel-wide screen with parallaxAmount 1, starting
        // from x 0, targets -1080.
        float finalPosition = initialPosition + targetPosition[0] * Screen.width * parallaxAmount;
        float duration = targetPositionTime[0];
        AnimationCurve curve = targetPositionCurve[0];

        float progress = Mathf.Clamp((Time.time - currentPositionTime) / duration, 0, 1);
        float position = Mathf.Lerp(initialPosition, finalPosition, curve.Evaluate(progress));
        // The position wraps to within one paper width and keeps its sign: -1080 becomes -(1080 %
        // 512) = -56.
        position = Mathf.Abs(position) % paperWidth * Mathf.Sign(position);

        // Progress is clamped, so it reaches exactly 1 once the duration has passed. The move is
        // then dequeued, and the next one starts on the following frame.
        if (progress == 1)
        {
            targetPosition.RemoveAt(0);
            targetPositionTime.RemoveAt(0);
            targetPositionCurve.RemoveAt(0);
            currentPositionTime = -1;
        }

        Vector3 newPosition = Vector3.right * position + Vector3.forward * 10;
        if (newPosition != paper.localPosition)
            paper.localPosition = newPosition;
    }

    #endregion

    #region Public methods

    public void ChangeTheme(int theme)
    {
        currentTheme = theme;
        ChangeThemeColor();
    }

    public void Move(float direction, float time)
    {
        // The default easing is a curve from (0,0) to (1,1) with tangents of 0.5 at both ends.
        Move(direction, time, new AnimationCurve(new Keyframe[] { new Keyframe(0, 0, 0.5f, 0.5f), new Keyframe(1, 1, 0.5f, 0.5f) }));
    }

    public void Move(float direction, float time, AnimationCurve curve)
    {
        targetPosition.Add(direction);
        targetPositionTime.Add(time);
        targetPositionCurve.Add(curve);
    }

    #endregion

    #region Accessors

    public static UIBackground instance
    {
        get { return _instance; }
    }

    #endregion

    /// <summary>
    /// Serializable so that theme colours can be set in the Inspector. stainColors needs at least
    /// one entry while its theme is active, because a random index into it is read.
    /// </summary>
    [System.Serializable]
    public struct Theme
    {
        public Color paperColor;
        public Color[] stainColors;
    }
}
