// Namespace that RepositorioReporte imports and uses nothing of.
namespace DataAccess.Providers
{
}
