/// <summary>
/// One choice of a RADIO or MULTI_CHOICE parameter: the value it stands for (the bit number for
/// bit-per-choice parameters) and the language key of its text.
/// </summary>
public class RadioValue
{
    public int Id { get; set; }

    public string Name { get; set; }
}
