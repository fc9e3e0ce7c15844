using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// LocalizationComponent for a RichText.
    /// </summary>
    [RequireComponent(typeof(RichText))]
    public class LocalizationRichTextComponent : LocalizationComponent
    {
    }
}
