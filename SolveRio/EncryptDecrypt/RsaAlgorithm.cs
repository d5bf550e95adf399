/*
 * Declares RsaAlgorithm, whose only member is a parameterless constructor with an empty body.
 */
using PCLCrypto;

namespace SolveRio.EncryptDecrypt
{
    public class RsaAlgorithm
    {

        public RsaAlgorithm()
        {
        }


    }

}
