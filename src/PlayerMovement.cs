/*
 * Moves the object on a square grid by mouse click. A click raycasts into the scene and snaps the
 * hit point to the nearest cell. Three parallel rays test the path, and if it is clear, Update
 * slides the object there and snaps it onto the cell. Clicks are ignored while a move is in
 * progress.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    [SerializeField]
    private int squareSize = 2;
    [SerializeField]
    private int movmentSpeed = 1;

    private Vector3 targetPosition;
    private Vector3 startPosition;

    private Vector3 normal;

    private Vector3 originR;
    private Vector3 originL;

    private float distance;
    private bool isMoving;

    void Start()
    {
        startPosition = transform.position;

        // These assignments replace the serialized values, so inspector settings have no effect.
        squareSize = 2;
        movmentSpeed = 15;
    }
    private void Update()
    {
        animateMovement();

        if(Input.GetMouseButtonDown(0) && !isMoving)
        {
            Clicked();
        }
    }

    private void animateMovement()
    {
        if (isMoving)
        {
            // Progress is measured from startPosition; once it passes the target distance, the
            // object snaps to the target, which becomes the next start.
            if (Vector3.Distance(startPosition, transform.position) > distance) 
            {
                transform.position = targetPosition;

                startPosition = targetPosition;
                isMoving = false;

                return;
            }
           
            // Unit direction × speed × deltaTime, e.g. 15 units/s at 60 fps moves 0.25 units per
            // frame.
            transform.position += (targetPosition - startPosition) / distance * movmentSpeed * Time.deltaTime;
        }
    }

    private void Clicked()
    {
        Ray clickRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        
        if (Physics.Raycast(clickRay, out hit))
        {
            calculateTargetPosition(hit.point);
        
            // A distance of 0 means the click snapped to the current cell; it is rejected and logs
            // the same message as a blocked path.
            if (isMovementPossible(hit.point) && distance != 0f)
            {
                isMoving = true;
            }
            else
            {
                Debug.Log("obstacle detected");
            }
        }
        else
        {
            Debug.Log("out of bound");
        }

    }

    private void calculateTargetPosition(Vector3 newPosition)
    {
        float x, z;

        // The hit point is snapped to the nearest multiple of squareSize, e.g. x = 3.0 with size 2
        // gives 1.5, which rounds away from zero to 2, so x = 4. Height is fixed at 1.
        x = (float)System.Math.Round(newPosition.x / squareSize, 0, System.MidpointRounding.AwayFromZero) * squareSize;
        z = (float)System.Math.Round(newPosition.z / squareSize, 0, System.MidpointRounding.AwayFromZero) * squareSize;
        

        targetPosition = new Vector3(x, 1, z);
        distance = Vector3.Distance(startPosition, targetPosition);
        normal = (targetPosition - startPosition) / distance;

        calculateOrigins();
    }

    private bool isMovementPossible(Vector3 newPosition)
    {
        // Rays start at the center and 0.5 units to either side, so a path about 1 unit wide must
        // be free up to the target distance.
        bool hitB = Physics.Raycast(startPosition, normal, distance); 
        bool hitR = Physics.Raycast(originR, normal, distance);
        bool hitL = Physics.Raycast(originL, normal, distance);

        return !hitB && !hitR && !hitL;
    }

    private void calculateOrigins()
    {
        Vector2 perpendicular;

        // Axis-aligned moves use a fixed 0.5 offset. Otherwise (-z/x, 1) is perpendicular to the
        // direction and is scaled to length 0.5, e.g. a normal of (0.6, 0.8) gives (-0.4, 0.3).
        if (normal.x == 0)
        {
            perpendicular = new Vector2(0.5f, 0);
        }
        else if (normal.z == 0)
        {
            perpendicular = new Vector2(0, 0.5f);
        }
        else
        {
            float xR = -(normal.z / normal.x);
            float zR = (-(normal.x / normal.z) * xR);

            perpendicular = new Vector2(xR, zR).normalized / 2.0f;
        }

        Vector3 sideOffset = new Vector3(perpendicular.x, 0, perpendicular.y);

        originR = startPosition + sideOffset;
        originL = startPosition - sideOffset;
    }
}
