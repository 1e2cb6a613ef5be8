namespace Sollalix.Datas
{
}
