/*
 * Adds a single-line filter field with a clear button above the crafting recipe list, plus a
 * preset dropdown under the field that stays hidden until it has options. The list's frame is
 * lowered to make room. Create checks that the recipe scroll view and its parent frames exist
 * before the private constructor builds the objects beside the frame. Typed text and chosen preset
 * ids are sent back through the two callbacks. SetPresets passes options to the nested PresetMenu
 * and takes one more row of height from the frame while any exist; Remove destroys the header and
 * gives all taken height back.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CraftFilter;

internal sealed class FilterBar
{
    /// <summary>
    /// Height of the filter field, and also the extra height taken from the frame for the preset
    /// row while options exist.
    /// </summary>
    private const float Height = 28f;
    /// <summary>
    /// Vertical gap above the field and between the field and the preset control.
    /// </summary>
    private const float Gap = 4f;
    /// <summary>
    /// Width of the clear button; also the right inset left free for labels that carry a trailing
    /// chevron.
    /// </summary>
    private const float ClearWidth = 26f;
    /// <summary>
    /// Height taken off the frame's top in the constructor and given back in Remove; it equals
    /// Height plus two Gaps (28 + 4 + 4).
    /// </summary>
    private const float ReservedHeight = 36f;

    private readonly ScrollRect scroll;
    /// <summary>
    /// Parent of the scroll view; only its top offset is changed, to move the list down under the
    /// header.
    /// </summary>
    private readonly RectTransform frame;
    /// <summary>
    /// Container for the field and preset control, created as a sibling of the frame so the frame's
    /// own layout does not clip it.
    /// </summary>
    private readonly RectTransform header;
    private readonly TMP_InputField input;
    private readonly PresetMenu presets;

    /// <summary>
    /// Unity's bool conversion is its destroyed-object check, so this is false once the field is
    /// gone.
    /// </summary>
    public bool IsFocused => input && input.isActiveAndEnabled && input.isFocused;
    /// <summary>
    /// Height currently taken for the preset row, either 0 or Height; Remove adds it back along
    /// with ReservedHeight.
    /// </summary>
    public float PresetReservedHeight { get; private set; }

    /// <summary>
    /// Returns null when the ensure-visible object is gone, has no ScrollRect, its parent is not a
    /// RectTransform, or that parent has no parent of its own, because the header is placed under
    /// that grandparent.
    /// </summary>
    public static FilterBar? Create(
        InventoryGui gui,
        System.Action<string> onTextChanged,
        System.Action<string> onPresetChanged)
    {
        if (!gui.m_recipeEnsureVisible)
            return null;

        ScrollRect? s = gui.m_recipeEnsureVisible.GetComponent<ScrollRect>();
        if (!s || s.transform.parent is not RectTransform r || !r.parent)
            return null;

        return new FilterBar(gui, s, r, onTextChanged, onPresetChanged);
    }

    private FilterBar(
        InventoryGui gui,
        ScrollRect scroll,
        RectTransform frame,
        System.Action<string> onTextChanged,
        System.Action<string> onPresetChanged)
    {
        this.scroll = scroll;
        this.frame = frame;

        // Kept inactive while being built and switched on as the last step of the constructor.
        header = CreateRect("CraftFilter", frame.parent);
        header.gameObject.SetActive(false);

        // Both anchors share the frame's top y, so the header's height comes only from its
        // offsets.
        header.anchorMin = new Vector2(frame.anchorMin.x, frame.anchorMax.y);
        header.anchorMax = frame.anchorMax;
        // The header's right edge is pulled in by the width of the recipe list scroll rect, or by
        // nothing if that is missing.
        float right = gui.m_recipeListScroll && gui.m_recipeListScroll.transform is RectTransform list
            ? list.rect.width
            : 0f;
        // With a frame top offset of 0, the header spans -32 to -4; after the frame is lowered by
        // 36, the frame's top sits 4 below the header.
        header.offsetMin = new Vector2(frame.offsetMin.x, frame.offsetMax.y - Gap - Height);
        header.offsetMax = new Vector2(frame.offsetMax.x - right, frame.offsetMax.y - Gap);

        TMP_Text font = gui.m_recipeElementPrefab.transform.Find("name").GetComponent<TMP_Text>();

        RectTransform clip = CreateRect("Filter", header);
        Inset(clip, 0f, 0f, 0f, 0f);

        Image frameImage = clip.gameObject.AddComponent<Image>();
        frameImage.color = new Color32(0x2A, 0x24, 0x21, 0xFF);

        // When the crafting tab has a sprite, the field takes its sprite, slicing and pixel
        // multiplier, and the base tint is replaced.
        Image? tabImage = gui.m_tabCraft.image;
        if (tabImage && tabImage.sprite)
        {
            frameImage.sprite = tabImage.sprite;
            frameImage.type = tabImage.type;
            frameImage.pixelsPerUnitMultiplier = tabImage.pixelsPerUnitMultiplier;
            frameImage.color = new Color32(0xB5, 0xAB, 0x9D, 0xFF);
        }

        RectTransform textArea = CreateRect("Text Area", clip);
        // The right inset of Height (28) keeps typed text clear of the 26-wide clear button on the
        // right edge.
        Inset(textArea, 9f, 1f, Height, 1f);
        textArea.gameObject.AddComponent<RectMask2D>();

        TextMeshProUGUI placeholder = CreateText("Placeholder", textArea, font, TextAlignmentOptions.Left);
        // Only French gets translated labels; every other language uses the English strings.
        bool isFrench = Localization.instance.GetSelectedLanguage() == "French";
        placeholder.text = isFrench ? "Filtrer" : "Filter";
        placeholder.color = new Color32(0xB9, 0xB1, 0xA2, 0xFF);

        TextMeshProUGUI text = CreateText("Text", textArea, font, TextAlignmentOptions.Left);
        text.color = new Color32(0xF1, 0xE8, 0xD7, 0xFF);

        input = clip.gameObject.AddComponent<GUIFramework.GuiInputField>();
        input.targetGraphic = frameImage;
        input.textViewport = textArea;
        input.textComponent = text;
        input.placeholder = placeholder;
        input.lineType = TMP_InputField.LineType.SingleLine;
        input.richText = false;
        input.navigation = new Navigation { mode = Navigation.Mode.None };
        // Every edit, including one made by the clear button, reaches onTextChanged; Reset avoids
        // this by using SetTextWithoutNotify.
        input.onValueChanged.AddListener(onTextChanged.Invoke);

        // Stretched over the full height of the field and anchored to its right edge, ClearWidth
        // wide.
        RectTransform clearRect = CreateRect("Clear", clip);
        clearRect.anchorMin = new Vector2(1f, 0f);
        clearRect.anchorMax = Vector2.one;
        clearRect.offsetMin = new Vector2(-ClearWidth, 0f);
        clearRect.offsetMax = Vector2.zero;

        ControlIcon clearIcon = clearRect.gameObject.AddComponent<ControlIcon>();
        clearIcon.SetShape(IconShape.Close);
        clearIcon.raycastTarget = true;

        Button clear = clearRect.gameObject.AddComponent<Button>();
        clear.targetGraphic = clearIcon;
        ColorBlock colors = clear.colors;
        colors.normalColor = new Color32(0xB9, 0xB1, 0xA2, 0xFF);
        colors.highlightedColor = new Color32(0xFF, 0xC3, 0x63, 0xFF);
        colors.pressedColor = new Color32(0xE0, 0x95, 0x3D, 0xFF);
        clear.colors = colors;
        clear.navigation = new Navigation { mode = Navigation.Mode.None };

        // Setting text goes through onValueChanged, so clearing also tells the caller.
        clear.onClick.AddListener(() => input.text = string.Empty);
        presets = new PresetMenu(header, font, frameImage, scroll, isFrench, onPresetChanged);

        // Must stay balanced with the ReservedHeight added back in Remove.
        frame.offsetMax -= new Vector2(0f, ReservedHeight);
        header.gameObject.SetActive(true);
    }

    /// <summary>
    /// Does nothing once the header or frame has been destroyed. Example: going from no options to
    /// three lowers the frame top by 28; going back to none raises it by 28; a change in count that
    /// keeps it above zero moves nothing.
    /// </summary>
    public void SetPresets(IReadOnlyList<PresetOption> options, string? selectedId)
    {
        if (!header || !frame)
            return;

        presets.SetOptions(options, selectedId);

        float height = options.Count == 0 ? 0f : Height;
        if (height != PresetReservedHeight)
        {
            frame.offsetMax -= new Vector2(0f, height - PresetReservedHeight);
            PresetReservedHeight = height;
        }
    }

    public void ResetScroll()
    {
        // Stops inertia first so the jump to the top (normalized 1) is not undone by leftover
        // velocity.
        scroll.StopMovement();
        scroll.verticalNormalizedPosition = 1f;
    }

    /// <summary>
    /// Closes the preset overlay, then, if the field still exists, drops its focus and empties it
    /// without calling onTextChanged.
    /// </summary>
    public void Reset()
    {
        presets.Close();

        if (!input)
            return;

        input.DeactivateInputField();
        input.SetTextWithoutNotify(string.Empty);
    }

    public void Remove()
    {
        if (header)
        {
            // Deactivated first because Object.Destroy takes effect later, which would leave the
            // header visible until then.
            header.gameObject.SetActive(false);
            Object.Destroy(header.gameObject);
        }

        if (frame)
            frame.offsetMax += new Vector2(0f, ReservedHeight + PresetReservedHeight);
    }

    /// <summary>
    /// The new object takes the parent's layer; SetParent with false keeps the default local
    /// position and scale.
    /// </summary>
    private static RectTransform CreateRect(string name, Transform parent)
    {
        GameObject o = new(name, typeof(RectTransform));
        RectTransform r = (RectTransform)o.transform;
        r.SetParent(parent, false);

        o.layer = parent.gameObject.layer;

        return r;
    }

    /// <summary>
    /// Stretches the rect over its parent with margins; right and top are passed as positive
    /// amounts and negated for offsetMax.
    /// </summary>
    private static void Inset(RectTransform rect, float left, float bottom, float right, float top)
    {
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.offsetMin = new Vector2(left, bottom);
        rect.offsetMax = new Vector2(-right, -top);
    }

    /// <summary>
    /// Copies font, material and size from the source text; raycastTarget is off so clicks fall
    /// through to the field or button underneath.
    /// </summary>
    private static TextMeshProUGUI CreateText(
        string name,
        RectTransform parent,
        TMP_Text source,
        TextAlignmentOptions alignment)
    {
        RectTransform rect = CreateRect(name, parent);
        Inset(rect, 0f, 0f, 0f, 0f);

        TextMeshProUGUI text = rect.gameObject.AddComponent<TextMeshProUGUI>();
        text.font = source.font;
        text.fontSharedMaterial = source.fontSharedMaterial;
        text.fontSize = source.fontSize;
        text.alignment = alignment;
        text.textWrappingMode = TextWrappingModes.NoWrap;
        text.raycastTarget = false;

        return text;
    }

    /// <summary>
    /// A caption button under the field that toggles an overlay. The overlay's first page lists
    /// "All recipes" and one row per group; a group page lists Back and that group's options.
    /// </summary>
    private sealed class PresetMenu
    {
        public const float RowHeight = 24f;
        /// <summary>
        /// Pages with more rows than this show a scrollbar instead of growing.
        /// </summary>
        private const int MaxVisibleRows = 8;

        private static readonly Color32 LabelColor = new(0xF1, 0xE8, 0xD7, 0xFF);
        private static readonly Color32 NavigationColor = new(0xC7, 0xB3, 0x9A, 0xFF);
        private static readonly Color32 SelectedColor = new(0xFF, 0xC3, 0x63, 0xFF);

        private readonly RectTransform control;
        private readonly TMP_Text caption;
        private readonly TMP_Text fontSource;
        private readonly ScrollRect recipeScroll;
        private readonly System.Action<string> onChanged;
        private readonly string allRecipes;
        private readonly string back;

        /// <summary>
        /// Null means no preset, shown as allRecipes.
        /// </summary>
        private string? selectedId;
        private IReadOnlyList<PresetOption> options = System.Array.Empty<PresetOption>();
        /// <summary>
        /// Non-null only while the overlay is open; page is the page currently shown inside it.
        /// </summary>
        private RectTransform? overlay;
        private RectTransform? page;

        public PresetMenu(
            RectTransform header,
            TMP_Text fontSource,
            Image background,
            ScrollRect recipeScroll,
            bool isFrench,
            System.Action<string> onChanged)
        {
            this.fontSource = fontSource;
            this.recipeScroll = recipeScroll;
            this.onChanged = onChanged;
            allRecipes = isFrench ? "Toutes les recettes" : "All recipes";
            back = isFrench ? "Retour" : "Back";

            // Hidden until SetOptions receives at least one option; it sits Gap below the header
            // and is RowHeight tall.
            control = CreateRect("Presets", header);
            control.gameObject.SetActive(false);
            PlaceBelow(control, Gap, RowHeight);

            Image image = control.gameObject.AddComponent<Image>();
            image.sprite = background.sprite;
            image.type = background.type;
            image.pixelsPerUnitMultiplier = background.pixelsPerUnitMultiplier;
            image.color = background.color;

            // The caption returned here is the text that SetOptions later rewrites.
            caption = AddButton(control, allRecipes, IconShape.ChevronDown, false, Open);
        }

        /// <summary>
        /// Returns early when the selection and the options' ids, labels and groups are unchanged,
        /// so an open menu stays open on repeated calls. Otherwise it closes the overlay and copies
        /// the list. The caption falls back to allRecipes when the id is null or not found.
        /// </summary>
        public void SetOptions(IReadOnlyList<PresetOption> updated, string? selection)
        {
            if (selectedId == selection && HasSameOptions(updated))
                return;

            Close();
            options = updated.ToArray();
            selectedId = selection;

            PresetOption? selected = options.FirstOrDefault(option => option.Id == selectedId);
            caption.text = selected?.Label ?? allRecipes;

            // This Button was added to the control by AddButton in the constructor; its normal
            // color marks whether a preset is chosen.
            Button button = control.GetComponent<Button>();
            ColorBlock colors = button.colors;
            colors.normalColor = selected is null ? LabelColor : SelectedColor;
            button.colors = colors;

            control.gameObject.SetActive(options.Count > 0);
        }

        /// <summary>
        /// Compares position by position, so the same options in a new order count as a change.
        /// </summary>
        private bool HasSameOptions(IReadOnlyList<PresetOption> updated)
        {
            if (options.Count != updated.Count)
                return false;

            for (int i = 0; i < options.Count; i++)
            {
                PresetOption a = options[i],
                    b = updated[i];
                if (a.Id != b.Id || a.Label != b.Label || a.Group != b.Group)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Acts as a toggle: clicking the caption while open closes the menu. Nothing opens if no
        /// Canvas is found above the control.
        /// </summary>
        private void Open()
        {
            if (overlay)
            {
                Close();
                return;
            }

            Canvas? source = control.GetComponentInParent<Canvas>();
            if (!source || source.rootCanvas.transform is not RectTransform root)
                return;

            // The overlay sorts one above the nearest canvas if that canvas overrides sorting,
            // otherwise one above the root, so it draws over the inventory.
            Canvas parent = source.overrideSorting ? source : source.rootCanvas;

            overlay = CreateRect("Preset overlay", control);
            Inset(overlay, 0f, 0f, 0f, 0f);

            Canvas canvas = overlay.gameObject.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingLayerID = parent.sortingLayerID;
            canvas.sortingOrder = parent.sortingOrder + 1;
            canvas.additionalShaderChannels = source.additionalShaderChannels;
            // The overlay's own canvas needs its own raycaster for its buttons to get clicks.
            overlay.gameObject.AddComponent<GraphicRaycaster>();

            // A transparent full-screen button: anchored at the overlay pivot, its offsets are the
            // root canvas corners converted into overlay space, so a click anywhere outside the
            // page closes the menu.
            RectTransform areaRect = CreateRect("Close presets", overlay);
            areaRect.anchorMin = overlay.pivot;
            areaRect.anchorMax = overlay.pivot;
            areaRect.offsetMin = overlay.InverseTransformPoint(root.TransformPoint(root.rect.min));
            areaRect.offsetMax = overlay.InverseTransformPoint(root.TransformPoint(root.rect.max));
            Image area = areaRect.gameObject.AddComponent<Image>();
            area.color = Color.clear;

            Button close = areaRect.gameObject.AddComponent<Button>();
            close.transition = Selectable.Transition.None;
            close.navigation = new Navigation { mode = Navigation.Mode.None };
            close.onClick.AddListener(Close);

            ShowPage(null);
        }

        /// <summary>
        /// Clears the references even when the overlay is already gone, so the next Open builds a
        /// fresh one.
        /// </summary>
        public void Close()
        {
            if (overlay)
            {
                overlay.gameObject.SetActive(false);
                Object.Destroy(overlay.gameObject);
            }

            overlay = null;
            page = null;
        }

        /// <summary>
        /// Rebuilds the page: one header row plus one row per group, or one row per option in the
        /// group. Example: options in groups "A" and "B" give 3 rows on the top page. A group row
        /// is marked when it holds the selected option.
        /// </summary>
        private void ShowPage(string? group)
        {
            if (page)
            {
                page.gameObject.SetActive(false);
                Object.Destroy(page.gameObject);
            }

            var groups = group is null ? options.GroupBy(option => option.Group).ToArray() : null;
            PresetOption[]? categories = group is null
                ? null
                : options.Where(option => option.Group == group).ToArray();
            int rows = 1 + (group is null ? groups!.Length : categories!.Length);

            RectTransform content = CreatePage(rows);
            if (group is null)
            {
                AddChoice(content, 0, allRecipes, null, selectedId is null,
                    () => Select(null));

                for (int i = 0; i < groups!.Length; i++)
                {
                    // Declared inside the loop so each row's lambda captures its own group.
                    IGrouping<string, PresetOption> grouping = groups[i];
                    AddChoice(content, i + 1, grouping.Key, IconShape.ChevronRight,
                        grouping.Any(option => option.Id == selectedId),
                        () => ShowPage(grouping.Key));
                }
            }
            else
            {
                AddChoice(content, 0, back, IconShape.ChevronLeft, false, () => ShowPage(null));
                for (int i = 0; i < categories!.Length; i++)
                {
                    PresetOption option = categories[i];
                    AddChoice(content, i + 1, option.Label, null, option.Id == selectedId, () => Select(option.Id));
                }
            }
        }

        /// <summary>
        /// Page height is min(rows, 8) * 24 + 4: 3 rows gives 76, while 12 rows gives 196 and
        /// scrolls. The content is top-anchored with the full rows * 24 height, so it starts
        /// scrolled to the top.
        /// </summary>
        private RectTransform CreatePage(int rowCount)
        {
            bool scrolls = rowCount > MaxVisibleRows;

            page = CreateRect("Preset choices", overlay!);
            PlaceBelow(page, 2f, Mathf.Min(rowCount, MaxVisibleRows) * RowHeight + 4f);

            Image image = page.gameObject.AddComponent<Image>();
            image.color = new Color32(0x2B, 0x23, 0x1E, 0xFF);

            RectTransform viewport = CreateRect("Viewport", page);
            // Leave room on the right for the scrollbar track.
            Inset(viewport, 2f, 2f, scrolls ? 11f : 2f, 2f);
            viewport.gameObject.AddComponent<RectMask2D>();

            RectTransform content = CreateRect("Choices", viewport);
            content.pivot = new Vector2(0.5f, 1f);
            content.anchorMin = new Vector2(0f, 1f);
            content.anchorMax = Vector2.one;
            content.sizeDelta = new Vector2(0f, rowCount * RowHeight);
            content.anchoredPosition = Vector2.zero;

            ScrollRect scroll = page.gameObject.AddComponent<ScrollRect>();
            scroll.content = content;
            scroll.viewport = viewport;
            scroll.horizontal = false;
            scroll.vertical = scrolls;
            scroll.movementType = ScrollRect.MovementType.Clamped;
            // Uses the recipe list's scroll speed so the two lists scroll alike.
            scroll.scrollSensitivity = recipeScroll.scrollSensitivity;

            if (scrolls)
                AddScrollbar(scroll);

            return content;
        }

        /// <summary>
        /// The track spans -9 to -2 from the page's right edge, inside the viewport's 11-unit right
        /// inset. BottomToTop makes value 1 the top, matching the content's starting position.
        /// </summary>
        private void AddScrollbar(ScrollRect scroll)
        {
            RectTransform track = CreateRect("Scrollbar", page!);
            track.anchorMin = new Vector2(1f, 0f);
            track.anchorMax = Vector2.one;
            track.offsetMin = new Vector2(-9f, 2f);
            track.offsetMax = new Vector2(-2f, -2f);

            Image trackImage = track.gameObject.AddComponent<Image>();
            trackImage.color = new Color32(0x3A, 0x2E, 0x27, 0xFF);

            RectTransform area = CreateRect("Sliding area", track);
            Inset(area, 1f, 1f, 1f, 1f);

            RectTransform handle = CreateRect("Handle", area);
            Inset(handle, 0f, 0f, 0f, 0f);

            Image handleImage = handle.gameObject.AddComponent<Image>();
            handleImage.color = new Color32(0xB9, 0xB1, 0xA2, 0xFF);

            Scrollbar scrollbar = track.gameObject.AddComponent<Scrollbar>();
            scrollbar.targetGraphic = handleImage;
            scrollbar.handleRect = handle;
            scrollbar.direction = Scrollbar.Direction.BottomToTop;
            scrollbar.navigation = new Navigation { mode = Navigation.Mode.None };
            scrollbar.value = 1f;

            scroll.verticalScrollbar = scrollbar;
        }

        /// <summary>
        /// Calls onChanged only for a different id; selectedId itself changes only through
        /// SetOptions.
        /// </summary>
        private void Select(string? id)
        {
            Close();
            if (selectedId != id)
                onChanged(id);
        }

        /// <summary>
        /// Row index i spans from -(i + 1) * 24 to -i * 24 below the content top; for example,
        /// index 2 spans -72 to -48. The Back row and selected rows get their own background
        /// colors.
        /// </summary>
        private void AddChoice(
            RectTransform content,
            int index,
            string label,
            IconShape? iconShape,
            bool selected,
            System.Action clicked)
        {
            RectTransform rect = CreateRect("Choice", content);
            rect.anchorMin = new Vector2(0f, 1f);
            rect.anchorMax = Vector2.one;
            rect.offsetMin = new Vector2(0f, -(index + 1) * RowHeight);
            rect.offsetMax = new Vector2(0f, -index * RowHeight);

            Image image = rect.gameObject.AddComponent<Image>();
            image.color = iconShape == IconShape.ChevronLeft
                ? new Color32(0x2B, 0x23, 0x1E, 0xFF)
                : selected ? new Color32(0x57, 0x3D, 0x27, 0xFF) : new Color32(0x3A, 0x2E, 0x27, 0xFF);

            AddButton(rect, label, iconShape, selected, clicked);
        }

        /// <summary>
        /// Label insets depend on the icon: Back leaves 24 on the left for its chevron, a right
        /// chevron leaves ClearWidth on the right, and no icon leaves 9 on both sides. Text shrinks
        /// to 80% of its size, then ends in an ellipsis.
        /// </summary>
        private TMP_Text AddButton(
            RectTransform rect,
            string label,
            IconShape? iconShape,
            bool selected,
            System.Action clicked)
        {
            bool navigation = iconShape == IconShape.ChevronLeft;
            TextMeshProUGUI text = CreateText("Label", rect, fontSource, TextAlignmentOptions.Left);
            Inset(text.rectTransform, navigation ? RowHeight : 9f, 0f,
                iconShape.HasValue && !navigation ? ClearWidth : 9f, 0f);
            text.text = label;
            text.richText = false;
            text.enableAutoSizing = true;
            text.fontSizeMin = text.fontSize * 0.8f;
            text.fontSizeMax = text.fontSize;
            text.overflowMode = TextOverflowModes.Ellipsis;

            if (iconShape is { } shape)
            {
                RectTransform chevron = CreateRect("Chevron", rect);

                // The Back chevron sits at the left edge from 4 to 24; other chevrons sit at the
                // right edge from -26 to -4.
                float side = navigation ? 0f : 1f;
                chevron.anchorMin = new Vector2(side, 0f);
                chevron.anchorMax = new Vector2(side, 1f);
                chevron.offsetMin = new Vector2(navigation ? 4f : -ClearWidth, 0f);
                chevron.offsetMax = new Vector2(navigation ? RowHeight : -4f, 0f);

                ControlIcon icon = chevron.gameObject.AddComponent<ControlIcon>();
                icon.SetShape(shape);
                icon.color = NavigationColor;
                // Not a raycast target, so clicks on the icon reach the row's button.
                icon.raycastTarget = false;
            }

            Button button = rect.gameObject.AddComponent<Button>();
            // The button tints the label rather than the row background.
            button.targetGraphic = text;
            button.navigation = new Navigation { mode = Navigation.Mode.None };

            ColorBlock colors = button.colors;
            colors.normalColor = navigation ? NavigationColor : selected ? SelectedColor : LabelColor;
            colors.highlightedColor = SelectedColor;
            colors.pressedColor = new Color32(0xE0, 0x95, 0x3D, 0xFF);
            button.colors = colors;
            button.onClick.AddListener(clicked.Invoke);

            return text;
        }

        /// <summary>
        /// Anchors to the parent's bottom edge across its width and hangs below it; for the
        /// control, Gap 4 and RowHeight 24 give -28 to -4.
        /// </summary>
        private static void PlaceBelow(RectTransform rect, float top, float height)
        {
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = new Vector2(1f, 0f);
            rect.offsetMin = new Vector2(0f, -top - height);
            rect.offsetMax = new Vector2(0f, -top);
        }
    }
}
