precision mediump float;

uniform vec4 Parameters[5];
#define Alpha Parameters[1].w
#define DiffuseColor Parameters[2].xyz

void main()
{
    vec4 color = vec4(DiffuseColor, Alpha);
    gl_FragColor = color;
}
