/*
 * Empty marker interface for mapper classes such as TypeResolverMapper.
 */
namespace Garvotor.Tasks.Settings.Parsers.Mappers
{
    public interface IMapper
    {
    }
}
