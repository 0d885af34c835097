/*
 * Wraps a name, email address and active flag in an Enquiry and hands it to
 * CommunicationsRepository for storage.
 */
using QuaviTro.WebBandit.Entities;
using QuaviTro.WebBandit.Repository;

namespace QuaviTro.WebBandit.Domain.Context.Communication
{
    public class CommunicationsManager
    {
        #region Fields

        private readonly CommunicationsRepository _repository;

        #endregion

        #region Constructors

        public CommunicationsManager(CommunicationsRepository repository)
        {
            _repository = repository;
        }

        #endregion

        #region Methods

        public Enquiry RegisterEnquiry(string name, string email, bool active)
        {
            var enquiry = new Enquiry
            {
                Name = name,
                Email = email,
                Active = active
            };
            // The caller gets back whatever Enquiry the repository returns, which need not be the
            // instance built above.
            return _repository.RegisterEnquiry(enquiry);
        }

        #endregion
    }
}
