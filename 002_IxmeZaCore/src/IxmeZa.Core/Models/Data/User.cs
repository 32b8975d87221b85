/*
 * Plain holder of a user's email, access token, external id and external token.
 */
namespace IxmeZa.Core.Models.Data
{
    public class User
    {
        public string Email { get; set; }
        public string AccessToken { get; set; }
        public string ExternalId { get; set; }
        public string ExternalToken { get; set; }
    }
}
