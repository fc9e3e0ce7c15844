/*
 * Contract for UI elements that take an untyped data object through OnSetData.
 */
namespace MogoEngine.UISystem
{
    public interface IDataRender
    {
        void OnSetData(object data);
    }
}
