// Stands in for Captain of Industry's UI toolkit.
using Mafi.Core.Syncers;
using Mafi.Localization;
using UnityEngine;

namespace Mafi.Unity.UiToolkit;

public class UiComponent : List<UiComponent>
{
    private readonly List<Action> m_syncers = new();

    public void Add(params UiComponent[] children) => AddRange(children);
    public T AddCached<T>(Func<T> create) where T : UiComponent => AddAndReturn(create());
    public void InsertAt(int index, UiComponent child, bool forceInvalidate) => Insert(index, child);
    public IEnumerable<T> All<T>() => this.SelectMany(c => c.All<UiComponent>().Prepend(c)).OfType<T>();
    public Observer Observe<T>(Func<T> value) => new(this, [() => value()]);
    internal void AddSyncer(Action sync) => m_syncers.Add(sync);

    public T AddAndReturn<T>(T child) where T : UiComponent
    {
        Add(child);
        return child;
    }

    public void Update()
    {
        m_syncers.ForEach(sync => sync());
        ForEach(child => child.Update());
    }
}

public struct Px
{
    public static explicit operator Px(int value) => default;
    public static Px operator -(Px px) => px;
}

public static class Styles
{
    extension(int value)
    {
        // In this stub these give a default Px and lose the number, whereas the toolkit keeps the
        // size.
        public Px px() => default;
        public Px pt() => default;
    }

    /// <summary>
    /// Each style method here returns the component unchanged and drops its argument, whereas the
    /// toolkit's versions apply the style.
    /// </summary>
    extension<T>(T c)
    {
        public T FontBold() => c;
        public T MinWidth(Px width) => c;
        public T Width(Px width) => c;
        public T Size(Px size) => c;
        public T TextCenterMiddle() => c;
        public T Compact() => c;
        public T NoShrink() => c;
        public T FlexShrink(float shrink) => c;
        public T Fill() => c;
        public T Medium() => c;
        public T Wrap(bool wrap) => c;
        public T AlignItemsCenterMiddle() => c;
        public T AlignSelfCenter() => c;
        public T AlignSelfStretch() => c;
        public T AbsolutePosition(Px? top, Px? right, Px? bottom) => c;
        public T Padding(Px padding) => c;
        public T PaddingTopBottom(Px padding) => c;
        public T PaddingLeftRight(Px padding) => c;
        public T MarginTopBottom(Px margin) => c;
        public T MarginLeftRight(Px margin) => c;
        public T MarginRightBottom(Px margin) => c;
        public T Class(string cls) => c;
        public T StyleGroup() => c;
        public T Color(Color color) => c;
        public T HideTitle() => c;
        public T Title(LocStrFormatted title) => c;
        public T Label(LocStrFormatted text) => c;
    }
}
