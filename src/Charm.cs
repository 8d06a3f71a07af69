/// <summary>
/// None marks no selection; 1 to 6 index sprites and prefabs after subtracting one.
/// </summary>
public enum Charm : int
{
	None = 0, // Bos
	Gray = 1, // Elmas
	Red = 2, // Kirmizi
	Green = 3, // Yesil
	Yellow = 4, // Sari
	Blue = 5, // Lacivert
	Prism = 6 // Prizma
}
