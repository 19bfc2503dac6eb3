public class Room
{
    public string id;//PlayerIO room id.
    public int roomType;//Game room type (mode).

    public Room(string id, int roomType)
    {
        this.id = id;
        this.roomType = roomType;
    }
}
