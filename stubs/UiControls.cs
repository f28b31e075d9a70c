// Stands in for Captain of Industry's UI toolkit.
using Mafi.Localization;
using UnityEngine;

namespace Mafi.Unity.UiToolkit.Library;

public enum Button
{
    General,
    IconOnly,
}

public enum DisplayState
{
    Good,
    Warning,
    Error,
    Inactive,
}

public static class Cls
{
    public const string hoverContainer = "", groupHeader = "";
}

public static class Theme
{
    public static readonly Color DangerColor, InactiveColor;
}

public class VerticalDivider : UiComponent;

public class Label(LocStrFormatted text) : UiComponent
{
    public string Text { get; private set; } = text.Value;

    public void Value(LocStrFormatted value) => Text = value.Value;
}

public class ButtonText(Button style, LocStrFormatted text, Action onClick) : UiComponent
{
    public string Text => text.Value;
    public bool IsEnabled { get; private set; } = true;

    public void Enabled(bool enabled) => IsEnabled = enabled;

    public void Click() => (IsEnabled ? onClick : null)?.Invoke();
}

public class Toggle : UiComponent
{
    private Action<bool> m_onValueChanged;
    private bool m_value;

    public void OnValueChanged(Action<bool> action) => m_onValueChanged = action;
    public bool GetValue() => m_value;
    public void Value(bool value) => m_value = value;
    public void Switch() => m_onValueChanged(m_value = !m_value);
}

/// <summary>
/// This stub ignores the path and loads no image, unlike the toolkit's Icon, which shows the image
/// at that path.
/// </summary>
public class Icon(string path = null) : UiComponent
{
    public bool IsVisible { get; private set; } = true;
    public string TooltipText { get; private set; }

    public void Visible(bool visible) => IsVisible = visible;
    public void Tooltip(LocStrFormatted text, bool richText, bool isError, bool onLeft) => TooltipText = text.Value;

    public Icon ObserveVisible(UiComponent owner, Func<bool> visible)
    {
        owner.Observe(visible).Do(Visible);
        return this;
    }
}
