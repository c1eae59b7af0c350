// Espacio de nombres que IRepositorioRenta importa sin usar ninguno de sus tipos
namespace Common.Controles
{
}
