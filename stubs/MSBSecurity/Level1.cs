// Stand-in for the vendor's licence library MSBSecurity and its licence server: it always refuses.
// No product is ever active, purchase codes are never validated, and nothing is decrypted.
using System;
using System.Text;
using System.Threading.Tasks;

namespace MSBSecurity
{
    public class SecurityModel
    {
        public string PurchaseCode { get; set; }
        public string activationCode { get; set; }
        public DateTime? EndDate { get; set; }
    }

    public class PurchaseCodeModel
    {
    }

    public static class Level1
    {
        public static bool IsProductActive(string folderName, string fileName) => false;

        public static PurchaseCodeModel ValidatePurchase(string purchaseCode) => throw new InvalidOperationException("Licence refused.");

        public static Task<PurchaseCodeModel> ValidatePurchaseStrong(string purchaseCode) => throw new InvalidOperationException("Licence refused.");

        public static string DecryptString(string text) => throw new InvalidOperationException("Licence refused.");

        public static string getKey() => Environment.MachineName;

        public static string Base64Encode(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));

        public static string Base64Decode(string text) => Encoding.UTF8.GetString(Convert.FromBase64String(text));
    }
}
