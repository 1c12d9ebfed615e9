using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Evtaria.Telephony.VoiceXml
{
    /// <summary>
    /// Per-run state handed to each element as it runs. Every getter except Context first checks
    /// cancellation, so reading state after Cancel throws OperationCanceledException.
    /// </summary>
    public class RunInfoArgs
    {
        #region properties        
        private VoiceXmlParserActions _ParserActions = null;
        /// <summary>
        /// Gets or sets the parser actions.
        /// </summary>
        /// <value>The parser actions.</value>
        public VoiceXmlParserActions ParserActions
        {
            // Reading this throws once cancellation is requested, which stops an element at its
            // next access to the callbacks.
            get
            {
                ThrowIfCancellationRequested();

                return _ParserActions;
            }
            set
            {
                _ParserActions = value;
            }
        }

        private NameValueCollection _GlobalVars = null;
        /// <summary>
        /// Gets or sets the global vars.
        /// </summary>
        /// <value>The global vars.</value>
        public NameValueCollection GlobalVars
        {
            get
            {
                ThrowIfCancellationRequested();

                return _GlobalVars;
            }
            set
            {
                _GlobalVars = value;
            }
        }

        private Dictionary<string, IList> _GlobalCollections = null;
        /// <summary>
        /// Gets or sets the lists.
        /// </summary>
        /// <value>The lists.</value>
        public Dictionary<string, IList> GlobalCollections
        {
            get
            {
                ThrowIfCancellationRequested();

                return _GlobalCollections;
            }
            set
            {
                _GlobalCollections = value;
            }
        }

        private string _GlobalLanguage = null;
        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        /// <value>The language.</value>
        public string GlobalLanguage
        {
            get
            {
                ThrowIfCancellationRequested();

                return _GlobalLanguage;
            }
            set
            {
                _GlobalLanguage = value;
            }
        }

        private List<object> _EventsToThrow = null;
        /// <summary>
        /// Gets or sets the events to throw.
        /// </summary>
        /// <value>The events to throw.</value>
        public List<object> EventsToThrow
        {
            get
            {
                ThrowIfCancellationRequested();

                return _EventsToThrow;
            }
            set
            {
                _EventsToThrow = value;
            }
        }

        /// <summary>
        /// Gets or sets the context.
        /// </summary>
        /// <value>The context.</value>
        public VoiceXmlParserInterpreter Context { get; set; }

        #endregion properties

        /// <summary>
        /// Context must not be null, because every checked getter and the cancellation members
        /// dereference it.
        /// </summary>
        public RunInfoArgs(VoiceXmlParserInterpreter context) : base()
        {
            this.Context = context;
            // Starts empty; the copy constructor replaces it with the source's dictionary.
            _GlobalCollections = new Dictionary<string, IList>();
        }
        /// <summary>
        /// Copies share the same objects as the source, including the GlobalCollections
        /// dictionary. Building a copy after cancellation throws, because
        /// the source getters are checked.
        /// </summary>
        public RunInfoArgs(RunInfoArgs args)
            : this(args.Context)
        {
            this.ParserActions = args.ParserActions;
            this.GlobalVars = args.GlobalVars;
            this.GlobalCollections = args.GlobalCollections;
            this.GlobalLanguage = args.GlobalLanguage;
            this.EventsToThrow = args.EventsToThrow;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is cancellation requested.
        /// </summary>
        /// <value><c>true</c> if this instance is cancellation requested; otherwise, <c>false</c>.</value>
        public bool IsCancellationRequested
        {
            // Reads the interpreter's token directly, so it never throws.
            get
            {
                return this.Context.IsCancellationRequested;
            }
        }
        /// <summary>
        /// Throws if cancellation requested.
        /// </summary>
        public void ThrowIfCancellationRequested()
        {
            this.Context.ThrowIfCancellationRequested();
        }
    }
}
