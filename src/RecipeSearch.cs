using System;

namespace CraftFilter;

/// <summary>
/// The text typed in the filter field. The default is the empty search, which every recipe passes.
/// </summary>
internal readonly struct RecipeSearch
{
    private readonly string? text;

    public RecipeSearch(string? text)
    {
        // Surrounding spaces are ignored, and blank text searches for nothing.
        string trimmed = text?.Trim() ?? string.Empty;
        this.text = trimmed.Length == 0 ? null : trimmed;
    }

    public bool IsEmpty => text is null;

    public bool Matches(string name) => text is null || name.Contains(text, StringComparison.OrdinalIgnoreCase);
}
