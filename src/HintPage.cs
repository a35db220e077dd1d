/*
 * Tracks one hint entry's progress and turns it into display text. The uuid and answer counts are
 * stored and written to XML, while the category, title, question and answer strings are fetched
 * from PosTranslator by keys built from the uuid. The keys must be rebuilt whenever uuid changes,
 * so both the three-argument constructor and Deserialize end by calling setupKey.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using Melnoro;
using Melnoro.Utilities;

public class HintPage : IXmlSerializable {
	
	public string uuid;
	public int totalAnswers;
	public int totalRevealedAnswers;
	
	private string categoryKey;
	private string titleKey;
	private string questionKey;
	private string answerKey;
	
	/// <summary>
	/// Leaves uuid and every key null, so Deserialize has to run before any getter.
	/// </summary>
	public HintPage () {
	}
	
	public HintPage(string uuid, int totalAnswers, int totalRevealedAnswers) {
		this.uuid = uuid;
		this.totalAnswers = totalAnswers;
		this.totalRevealedAnswers = totalRevealedAnswers;

		setupKey();
	}
	
	private void setupKey() {
		categoryKey = "HintPage_" + uuid + "_Category";
		titleKey = "HintPage_" + uuid + "_Title";
		questionKey = "HintPage_" + uuid + "_Question";
		
		// Ends in an underscore because GetRevealedAnswers appends a 1-based index, e.g. uuid "42"
		// gives "HintPage_42_Answer_1".
		answerKey = "HintPage_" + uuid + "_Answer_";
	}
	
	public string GetCategory() {
		return PosTranslator.GetValue(categoryKey);
	}
	
	public string GetTitle() {
		return PosTranslator.GetValue(titleKey);
	}
	
	public string GetQuestion() {
		return PosTranslator.GetValue(questionKey);
	}
	
	public List<string> GetRevealedAnswers() {
		List<string> answers = new List<string>();
		
		int size;
		
		string question = PosTranslator.GetValue(questionKey);
		// With a non-empty translated question, only the revealed answers are listed; a null or
		// empty question lists all of them.
		if(question != null && question != string.Empty) {
			size = this.totalRevealedAnswers;
		} else {
			size = this.totalAnswers;
		}
		
		for(int i=1; i <= size; i++) {
			answers.Add(PosTranslator.GetValue(answerKey + i));	
		}
		return answers;
	}
	
	public int GetTotalRevealedAnswers() {
		return totalRevealedAnswers;
	}
	
	public void RevealAnswer() {
		// Caps the count at totalAnswers, so extra calls after the last answer change nothing.
		if(totalRevealedAnswers < totalAnswers) {
			totalRevealedAnswers++;	
		}
	}
	
	public void Serialize(XmlElement e) {
		PosXml.WriteParameter(e, "uuid", uuid);
		PosXml.WriteInt(e, "totalAnswers", totalAnswers);
		PosXml.WriteInt(e, "totalRevealedAnswers", totalRevealedAnswers);
	}
	public void Deserialize(XmlElement e) {
		uuid = PosXml.ReadParameter(e, "uuid", uuid);
		totalAnswers = PosXml.ReadInt(e, "totalAnswers", totalAnswers);
		totalRevealedAnswers = PosXml.ReadInt(e, "totalRevealedAnswers", totalRevealedAnswers);
		setupKey();
	}
}
