/*
 * Holds a carousel entry's id and its type string, both set only by the constructor.
 */
using System;
using Game.PlayerData;

public class CarouselItemIdentifier
{

    public string Id { get; private set; } 
    public string Type { get; private set; }

    public CarouselItemIdentifier(string id, string type)
    {
        Id = id;
        Type = type;
    }
}
