/*
 * Builds a single-recipient fax around a fax COM document and submits it through a FaxServer. The
 * constructor validates its input and fills in the sender, body and recipient. AddCoverPage, if
 * used, must run before SendFax, which submits the document, records the returned job id and
 * fetches the first status. RefreshStatus re-reads the status only after a successful submit;
 * before that, FaxDocumentStatus is null.
 */
using System;
using Evtaria.Common;
using FAXCOMEXLib;

namespace Evtaria.Modules.FaxModule
{
	public class FaxDocument
    {
        private FAXCOMEXLib.FaxDocument _document;
        private string _id;

        private bool m_bIsSubmitted;
        private FaxDocumentStatus _faxDocumentStatus;

        

        public FaxDocumentStatus FaxDocumentStatus
        {
            get { return _faxDocumentStatus; }
        }

        public bool IsSubmitted
        {
            get { return m_bIsSubmitted; }
        }
        public string Id
        {
            get { return _id; }
        }

        public FAXCOMEXLib.FaxDocument Document
        {
            get { return _document; }
        }
		public FaxDocument(string recipientNumber, string recipientName, string document)
		{
			// Trim makes a blank number such as "   " count as empty. A null argument throws
			// NullReferenceException here instead of FaxModuleException.
			if(recipientNumber.Trim().Length == 0)
			{
				throw new FaxModuleException(StringTable.LOG_ERROR_INVALID_RECIPIENT_NUMBER);
			}
			
			if(document.Trim().Length == 0)
			{
				throw new FaxModuleException(StringTable.LOG_ERROR_INVALID_DOCUMENT_PATH);
			}

            _document = new FAXCOMEXLib.FaxDocumentClass();
            _document.Sender.LoadDefaultSender();
            _document.Body = document;
            _document.Recipients.Add(recipientNumber, recipientName);
		}

        public void AddCoverPage(FAXCOMEXLib.FAX_COVERPAGE_TYPE_ENUM    faxCoverPageType, 
                                    string                              coverPage,
                                    string                              note,
                                    string                              subject)
        {
            _document.CoverPageType = faxCoverPageType;
            _document.CoverPage  = coverPage;
            _document.Note       = note;
            _document.Subject    = subject;
           
        }

        public void RefreshStatus(FaxServer faxServer)
        {
            // Before submission there is no job id, so the call is skipped and the status keeps
            // its previous value.
            if (m_bIsSubmitted)
            {
                _faxDocumentStatus = faxServer.GetFaxDocumentStatus(_id);
            }
        }

        public string SendFax(FaxServer faxServer)
        {
            object result = _document.ConnectedSubmit(faxServer.Server);
            if (result is string[])
            {
                string[] results = (string[])result;
                if (results.Length == 0)
                    throw new ApplicationException("Result array length is 0. Could not retrieve job id.");
                string id = results[0];
                // The flag is set before the id is checked, so it stays true if the empty-id
                // exception below is thrown.
                m_bIsSubmitted = true;
             
                // Job ids are kept as lowercase hex values; a decimal id is converted,
                // anything else is taken as it is.
                try
                {
                    // A decimal id such as "255" becomes "ff". A non-numeric id such as "1a2b" is
                    // kept unchanged. An empty id fails parsing and is then caught by the empty
                    // check.
                    long lValue = Int64.Parse(id);
                    _id = lValue.ToString("X").ToLower();
                }
                catch
                {
                    _id = id;

                    if (_id == String.Empty)
                    {
                        throw new ApplicationException("Fax job id may not be nothing");
                    }
                }
                _faxDocumentStatus = faxServer.GetFaxDocumentStatus(_id);

                
                
                return _id;
            }
            else
            {  
                 throw new ApplicationException("Result of submission unknown. Could not retrieve job id: " + result.ToString());        
            }
            
        }
	}
}
