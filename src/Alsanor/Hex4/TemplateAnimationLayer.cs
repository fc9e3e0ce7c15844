namespace Alsanor.Hex4
{
    /// <summary>
    /// A free-standing animation layer, filled in by hand rather than from config.
    /// </summary>
    public class TemplateAnimationLayer : IAnimationLayer
    {
        public string animationName { get; set; }
        public int layer { get; set; }
        public int item_id { get; set; }
        public int fpaps { get; set; }
    }
}
