// The game's languages: the name is the suffix of the text files (Localization/Russian.txt, Dialogues_Russian.xml).
public enum Language_js { Russian }
