// Espacio de nombres que RepositorioReporte importa sin usar ninguno de sus tipos
namespace DataAccess.Providers
{
}
