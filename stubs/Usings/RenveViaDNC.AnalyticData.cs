// Stands in for the namespace RenveViaDNC.AnalyticData (an analytics data library), which src/ names only in a `using`
// line; nothing in it is used, so it only has to exist.
namespace RenveViaDNC.AnalyticData
{
	internal class Placeholder { }
}
