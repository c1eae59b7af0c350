// RepositorioConsumo importa este espacio de nombres sin usar nada de él
namespace Common.Resources
{
}
