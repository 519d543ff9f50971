// Logging.cs imports DalnoVan.Diagnostics.Main and uses none of its types; this declares the namespace.
namespace DalnoVan.Diagnostics.Main
{
}
