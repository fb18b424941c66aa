// Replacement for Aspose.Email's Exchange types (a paid library, not used here): the program
// only declares them, so they are types only.
namespace Aspose.Email.Clients.Exchange
{
    public class ExchangeFolderInfo
    {
    }
}

namespace Aspose.Email.Clients.Exchange.WebService
{
    public interface IEWSClient
    {
    }
}
