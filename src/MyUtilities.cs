/// <summary>
/// The project's utility namespace, which CutModule imports. Its helpers (VectorExtensions,
/// LayerMaskEx, ExpEase) sit in the global namespace, where the other scripts use them without an
/// import, so nothing is declared here.
/// </summary>
namespace MyUtilities
{
}
