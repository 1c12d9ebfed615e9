using System;
using System.Xml;
using System.Collections.Specialized;

namespace Evtaria.Telephony.VoiceXml
{
	/// <summary>
	/// Specifies the audio(audio input file(s)) element that is run by interpreter. This command contains the 
	/// <see cref="VoiceXmlParserInterpreter.OnActionPlaySound"/> action which is run by
	/// interpreter if the first one is emitted by voice xml data. 
	/// </summary>
	public class SpecificElementAudio : SpecificElement
	{
		#region Constructors 
		/// <summary>
		/// Constructor. Simply calls the base constructor. Sets the element type to <see cref="SpecificElement.Types.AUDIO"/>.
		/// </summary>
		public SpecificElementAudio() 
			: base(SpecificElement.Types.AUDIO)
		{

		}
		#endregion

		#region Public Properties 
		public enum Fetchhints
		{
			prefetch,
			safe
		}
		public Fetchhints Fetchhint { get; private set; } = Fetchhints.safe;

		/// <summary>
		/// Gets the source property of the audio element. The source is usually a path to an
		/// audio file or to a folder with wav-files.
		/// </summary>
		public string Source { get; private set; } = "";
		#endregion

		#region Override Methods 
		/// <summary>
		/// Specifies the parser implementation for prompt command. Parser reads the configuration
		/// information from XML and initializes this class accordingly.  
		/// </summary>
		/// <param name="node">XML-Code of this object instance.</param>
		/// <param name="variableScope">Variable scope is used to keep track of variables in voice xml.</param>
		public override void Parse(XmlNode node, NameValueCollection variableScope)
		{
			base.Parse (node, variableScope);

			try
			{
				if(node.Attributes["fetchhint"] != null)
				{
					// The name must match exactly, with case. Invalid or unknown values are
					// ignored and the default safe is kept.
					this.Fetchhint = (Fetchhints)Enum.Parse(typeof(Fetchhints), node.Attributes["fetchhint"].InnerText);
				}
			}
			catch(Exception)
			{
				// optional attribute
			}

			try
			{
				// A missing src makes the indexer return null and then throw, which is turned into
				// a parse error here.
				this.Source = node.Attributes["src"].InnerText;
			}
			catch(Exception)
			{
				// thrown, because exept is insufizient to know where the parser[general] or run[specific] method error. 
				throw new VoiceXmlParseException("An audio object needs an src attribute which could not be found.");
			}
		}

		/// <summary>
		/// Is calling the prompt action via delegate from main class.
		/// </summary>
		/// <param name="args">RunInfoArgs including local variables and other params.</param>
		public override void Run(RunInfoArgs args, NameValueCollection colLocalVars)
		{
			args.ParserActions.OnActionPlaySound(this.Source, args.ParserActions.CustomActionArgument);
		}
		#endregion
	}
}
