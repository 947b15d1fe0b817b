// Stand-in for the host application's language enum, which can't be had: only the members that
// the menu module uses. English and EN are one language and share one value.
namespace DalleRio.Application.Localization;

public enum SupportedLanguages
{
    EN,
    NL,
    DE,
    FR,
    ES,
    TR,
    English = EN
}
