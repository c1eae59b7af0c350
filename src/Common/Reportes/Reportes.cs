// Espacio de nombres que RepositorioNomina importa sin usar ninguno de sus tipos
namespace Common.Reportes
{
}
