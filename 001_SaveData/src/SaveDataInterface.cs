/// <summary>
/// Marks the classes that SaveData.Serializer writes and reads.
/// </summary>
public interface SaveDataInterface {
}
