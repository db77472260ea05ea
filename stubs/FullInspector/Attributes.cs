// Stand-in for Full Inspector's inspector attributes: they only mark members for the editor's inspector
// and change nothing at run time.
using System;

namespace FullInspector
{
    /// <summary>Position of a member in the inspector (lower first).</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InspectorOrderAttribute : Attribute
    {
        public InspectorOrderAttribute(double order) { Order = order; }
        public double Order { get; }
    }

    /// <summary>Hover text for a member.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InspectorTooltipAttribute : Attribute
    {
        public readonly string Tooltip;
        public InspectorTooltipAttribute(string tooltip) { Tooltip = tooltip; }
    }

    /// <summary>Hides a member's own editor (the member is shown through another one).</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InspectorHidePrimaryAttribute : Attribute { }

    /// <summary>A header line above a member.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InspectorHeaderAttribute : Attribute
    {
        public readonly string Header;
        public InspectorHeaderAttribute(string header) { Header = header; }
    }

    /// <summary>Space in pixels above a member.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InspectorMarginAttribute : Attribute
    {
        public readonly int Margin;
        public InspectorMarginAttribute(int margin) { Margin = margin; }
    }

    /// <summary>The inspector tab a member is shown under.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InspectorCategoryAttribute : Attribute
    {
        public readonly string Category;
        public InspectorCategoryAttribute(string category) { Category = category; }
    }

    /// <summary>The label shown instead of the member's name.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InspectorNameAttribute : Attribute
    {
        public readonly string DisplayName;
        public InspectorNameAttribute(string displayName) { DisplayName = displayName; }
    }

    /// <summary>A comment box above a member. The kind is a FullInspector.CommentType, an enum the game's copy
    /// (src/FullInspector/CommentType.cs) holds, which this assembly cannot name; it is taken as object.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InspectorCommentAttribute : Attribute
    {
        public readonly object Type;
        public readonly string Comment;
        public InspectorCommentAttribute(string comment) { Comment = comment; }
        public InspectorCommentAttribute(object type, string comment) { Type = type; Comment = comment; }
    }

    /// <summary>Shows a member only while the named boolean member is true.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InspectorShowIfAttribute : Attribute
    {
        public readonly string ConditionalMemberName;
        public InspectorShowIfAttribute(string conditionalMemberName) { ConditionalMemberName = conditionalMemberName; }
    }

    /// <summary>A divider line above a member.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InspectorDividerAttribute : Attribute { }

    /// <summary>Shows a member that is not serialized (a property, a private field).</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ShowInInspectorAttribute : Attribute { }

    /// <summary>Keeps a member out of the serialized data.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class NotSerializedAttribute : Attribute { }
}
