/*
 * Pairs an integer ID with a double value, both set to zero by the constructor.
 */
namespace DataStructure
{
       internal class Edge
        {
           public Edge()
           {
               ID=0;
               Value=0;
           }
            public int ID { get; set; }
            public double Value { get; set; }
        }
    
  

    
}
